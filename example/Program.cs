// Does the Unity editor's part: builds the scene, then plays it with typed keys.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Names = "IOTSZJL";
    // Each tetromino's two rows, top first.
    static readonly string[] shapes = { "####....", ".##..##.", "###..#..", ".##.##..", "##...##.", "###...#.", "###.#..." };
    static GameManager manager;

    public static void Build(string blocks = Names, Action<GameManager> edit = null)
    {
        Engine.scene.Clear();
        manager = new GameObject().AddComponent<GameManager>();
        // The edit runs before the prefabs are made, since Prefab places bricks from the manager's
        // width and height.
        edit?.Invoke(manager);
        // The prefabs stay out of Engine.scene, so they are never ticked or drawn.
        manager.blocks = blocks.Select(Prefab).ToArray();
        Engine.scene.Add(manager.gameObject);
    }

    // A block stands on a grid corner at the top middle, its bricks on cell centres.
    static GameObject Prefab(char name)
    {
        GameObject block = new();
        block.AddComponent<Block>();
        block.transform.position = new Vector3(manager.width / 2, manager.height - 1, 0);
        // Index i walks the eight characters of the two rows, so i % 4 is the brick's column and i
        // / 4 its row counted from the top.
        foreach (int i in Enumerable.Range(0, 8).Where(i => shapes[Names.IndexOf(name)][i] == '#'))
        {
            GameObject brick = new();
            // For width 4 and height 4 the block sits at (2, 3), and the O's bricks (indices 1, 2,
            // 5, 6) land at x 1.5 and 2.5, y 3.5 and 2.5.
            brick.transform.position = new Vector3(manager.width / 2 - 1.5f + i % 4, manager.height - 0.5f - i / 4, 0);
            brick.transform.SetParent(block.transform);
        }
        return block;
    }

    public static void Play(string keys)
    {
        foreach (char key in keys)
        {
            // Each character is one frame of 0.1 seconds, and any other character, such as '.', is
            // a frame with no key.
            Engine.Tick(0.1f, key switch { 'a' => KeyCode.LeftArrow, 'd' => KeyCode.RightArrow, 's' => KeyCode.DownArrow, ' ' => KeyCode.Space, _ => KeyCode.None });
        }
    }

    public static string Field()
    {
        char[][] rows = Enumerable.Range(0, manager.height).Select(_ => new string('.', manager.width).ToCharArray()).ToArray();
        foreach (GameObject gameObject in Engine.scene)
        {
            foreach (Transform brick in gameObject.transform)
            {
                // Bricks above the top row are skipped rather than indexed past the array.
                if (brick.position.y < manager.height)
                {
                    rows[Mathf.FloorToInt(brick.position.y)][Mathf.FloorToInt(brick.position.x)] = '#';
                }
            }
        }
        // Row 0 is the bottom, so the rows are reversed to print the top first.
        return string.Join("\n", rows.Reverse().Select(row => new string(row)));
    }

    public static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Play(line);
            Console.WriteLine(Field() + "\n");
        }
    }
}
