using UnityEngine;
using Xunit;

public class GameTests
{
    public GameTests()
    {
        Engine.Clear();
        Input.Clear();
    }

    [Fact]
    public void PadHoldsArrowsAndFlagsAKeyGoingDownForOneFrame()
    {
        new GameObject("pad").AddComponent<Pad>();
        Input.Hold(KeyCode.RightArrow);
        Input.Hold(KeyCode.Z);
        Engine.Step();
        Assert.True(Pad.m_bRight && Pad.m_bA && !Pad.m_bLeft && !Pad.m_bB);
        Engine.Step();
        Assert.True(Pad.m_bRight && !Pad.m_bA);
        Input.Release(KeyCode.RightArrow);
        Engine.Step();
        Assert.False(Pad.m_bRight);
    }

    [Fact]
    public void CameraFollowsThePlayerAndTheFloorItIsGiven()
    {
        var player = new GameObject("player") { tag = "Player" };
        var floor = new GameObject("floor");
        var camera = new GameObject("camera");
        camera.transform.position = new Vector3(0, 3, -10);
        var control = camera.AddComponent<CameraControl>();
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Step();
        player.transform.position = new Vector3(4, 6, 0);
        Engine.Step();
        Assert.Equal(4, camera.transform.position.x);
        Assert.Equal(3, camera.transform.position.y);
        floor.transform.position = new Vector3(0, 5, 0);
        control.SetCurrentFloor(floor);
        for (int i = 0; i < 300; i++) Engine.Step();
        Assert.Equal(7, camera.transform.position.y, 2);
    }
}
