/*
 * Controls one falling piece. Each frame it adds up elapsed time and drops the piece one unit once
 * the timer passes the normal drop time, or the faster one while Down is held. It then applies
 * left, right and Space rotation input. Every move or rotation is applied first and undone if any
 * child brick ends up outside the field or on an occupied grid cell. A blocked downward move locks
 * the piece, stores its bricks in the GameManager grid and asks it to spawn the next piece.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Quarter turn about z, added on each Space press and subtracted again on collision.
    /// </summary>
    Vector3 rotation = new Vector3(0, 0, 90);
    /// <summary>
    /// Cleared once the piece settles; after that Update returns immediately.
    /// </summary>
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

        if (ShouldMoveDown())
        {
            Move(Vector3.down);
            timer = 0;
        }

        // The drop above may have just settled the piece, so input must not move it after it
        // joined the grid.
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

    bool ShouldMoveDown()
    {
        // With the defaults 0.9 and 0.05, holding Down drops every 0.05 s, otherwise every 0.9 s.
        return (Input.GetKey(KeyCode.DownArrow) && timer > manager.dropTimeFast) || timer > manager.dropTimeNormal;
    }

    void Move(Vector3 direction)
    {
        transform.position += direction;

        if (!IsPositionValid())
        {
            transform.position -= direction;

            // Only a blocked downward move ends the piece; blocked sideways moves are simply
            // undone.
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
        foreach (Transform brick in transform)
        {
            if(!IsPositionValid(brick))
            {
                return false;
            }
        }

        return true;
    }

    bool IsPositionValid(Transform brick)
    {
        // Requires x in [0, width) and y at least 0; y has no upper bound here.
        bool isWithinFieldBoundaries = brick.position.y >= 0 && brick.position.x < manager.width && brick.position.x >= 0;

        if (!isWithinFieldBoundaries)
        {
            return false;
        }

        bool isBelowFieldTop = brick.position.y < manager.height;
        bool isTouchingAnotherBrick = isBelowFieldTop && manager.IsBrickTouchingAnother(brick);

        // Bricks at or above height count as valid and skip the grid lookup, which would index
        // past the grid.
        return !isBelowFieldTop || !isTouchingAnotherBrick;
    }

    void FinalizeMovement()
    {
        isMovable = false;
        // Settling before spawning makes these cells occupied for the new piece's checks.
        manager.SettleBlock(transform);
        manager.SpawnNewBlock();
    }
}
