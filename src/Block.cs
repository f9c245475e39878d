using UnityEngine;

public class Block : MonoBehaviour
{
    Vector3 rotation = new Vector3(0, 0, 90);
    bool isMovable = true;

    GameManager manager;
    float timer;

    private void Start()
    {
        manager = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
        if (!isMovable)
        {
            return;
        }

        timer += Time.deltaTime;

        if (ToMoveDown())
        {
            Move(Vector3.down);
            timer = 0;
        }

        if (!isMovable)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Move(Vector3.left);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Move(Vector3.right);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Rotate();
        }
    }

    bool ToMoveDown()
    {
        return (Input.GetKey(KeyCode.DownArrow) && timer > manager.dropTimeFast) || timer > manager.dropTimeNormal;
    }

    void Move(Vector3 direction)
    {
        transform.position += direction;

        if (!IsPositionValid())
        {
            transform.position -= direction;

            if (direction == Vector3.down)
            {
                FinalizeMovement();
            }
        }
    }

    void Rotate()
    {
        transform.eulerAngles += rotation;

        if (!IsPositionValid())
        {
            transform.eulerAngles -= rotation;
        }
    }

    bool IsPositionValid()
    {
        foreach (Transform brickTrsf in transform)
        {
            if(!IsPositionValid(brickTrsf))
            {
                return false;
            }
        }

        return true;
    }

    bool IsPositionValid(Transform brickTrsf)
    {
        bool isExceedsFieldBoundaries = brickTrsf.position.y >= 0 && brickTrsf.position.x < manager.width && brickTrsf.position.x >= 0;

        if (!isExceedsFieldBoundaries)
        {
            return false;
        }

        bool isOverflowsStack = brickTrsf.position.y < manager.height;
        bool isTouchesAnotherBrickInStack = isOverflowsStack && manager.IsBrickTouchingAnother(brickTrsf);

        return !isOverflowsStack || !isTouchesAnotherBrickInStack;
    }

    void FinalizeMovement()
    {
        isMovable = false;
        manager.SettleBlock(transform);
        manager.SpawnNewBlock();
    }
}
