using System.Linq;
using Xunit;

public class GameTests
{
    [Fact]
    public void FirstBlockAppearsAtTheTop()
    {
        Program.Build();
        Program.Play(".");
        Assert.Equal(4, Program.Field().Take(31).Count(c => c == '#'));
    }
}
