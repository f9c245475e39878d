/*
 * Drives the game through Program with keyed frames and compares the drawn field, top row first,
 * against expected rows. Each test rebuilds first, because Play and Field work on the manager that
 * the last Build made.
 */
using System.Linq;
using Xunit;

public class GameTests
{
    static void Check(string keys, params string[] rows)
    {
        Program.Play(keys);
        Assert.Equal(string.Join("\n", rows), Program.Field());
    }

    /// <summary>
    /// The size is set through Build's edit callback, so the prefabs are placed for it.
    /// </summary>
    static void Build(string blocks, int width, int height) => Program.Build(blocks, manager => (manager.width, manager.height) = (width, height));

    [Fact]
    public void FirstBlockAppearsAtTheTop()
    {
        Program.Build();
        Program.Play(".");
        Assert.Equal(4, Program.Field().Take(31).Count(c => c == '#'));
    }

    [Fact]
    public void BlockFallsOnItsTimerAndEveryFrameWhileDownIsHeld()
    {
        Build("O", 4, 4);
        Check("........", ".##.", ".##.", "....", "....");
        Check("..", "....", ".##.", ".##.", "....");
        Check("s", "....", "....", ".##.", ".##.");
    }

    [Fact]
    public void MoveIntoTheWallsOrABrickIsUndone()
    {
        Build("O", 6, 4);
        // A '.' frame between two presses of the same key makes Input.GetKeyDown true again, as it
        // needs the key to have been up on the frame before.
        Check(".d.d.dssssd.a.a.a", "......", "##....", "##..##", "....##");
    }

    [Fact]
    public void TurnIsAQuarterAndUndoneBelowTheFloor()
    {
        Build("I", 4, 6);
        Check(". ", ".#..", ".#..", ".#..", "....", "....", "....");
        Build("I", 4, 4);
        Check(".ss ", "....", "....", "####", "....");
    }

    [Fact]
    public void BlockSettlesOnTheFloorOrTheStackAndTheNextSpawns()
    {
        Build("O", 4, 6);
        Check(".ssssssss.", ".##.", ".##.", ".##.", ".##.", ".##.", ".##.");
        Build("I", 4, 6);
        Check(". sss........a", "####", "....", ".#..", ".#..", ".#..", ".#..");
    }

    [Fact]
    public void FullRowsAreClearedAndTheRowsAboveFall()
    {
        Build("O", 4, 6);
        Check(".asssssasssdsssss", ".##.", ".##.", "....", "....", "##..", "##..");
    }
}
