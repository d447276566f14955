/*
 * Checks the FPSController in Level1 by playing input lines and reading its position, fields and
 * the lines of the speed text. StartWallRun puts the player on a wall so that three tests can
 * start from the same wall run.
 */
using UnityEngine;
using Xunit;

public class MovementTests : SceneTest
{
    [Fact]
    public void WalkAndRun()
    {
        // Turned to face +X, where the floor is clear, W walks that way.
        Open("Level1");
        // At two degrees per mouse unit, 45 units turn the body 90° to face +X.
        Run("mouse:45,0", "60 W");
        Assert.InRange(Position.x, 4f, 6f);
        Assert.Equal(6f, Shown(0), 0.2f);
        Run("60 W LeftShift");
        Assert.Equal(12f, Shown(0), 0.2f);
        Assert.Contains("Au sol", Text("SpeedText"));
    }

    [Fact]
    public void JumpAndRespawn()
    {
        Open("Level1");
        Run("10", "Space", "10");
        // The floor is at y 100, so 0.8 above it shows the jump left the ground.
        Assert.True(Position.y > 100.8f);
        Assert.Contains("En l'air", Text("SpeedText"));
        Run("60");
        Assert.Equal(100f, Position.y, 0.01f);

        // Off the floor's edge at x 30, down below y 80, back at the spawn.
        bool fell = false;
        // The height 85 lies between the floor at 100 and the 80 where the player falls off, so
        // fell marks a real fall; the loop then stops on the first frame back above 99, which is
        // the respawn, or after 600 frames.
        for (int i = 0; i < 600 && !(fell && Position.y > 99); i++)
        {
            Run("D LeftShift");
            fell |= Position.y < 85;
        }
        Assert.Equal(Scenes.Spawn, Position);
    }

    [Fact]
    public void SlideKeepsSpeedAndWidensTheView()
    {
        Open("Level1");
        Run("60 D LeftShift");
        float runningView = Shown(2);
        Run("30 C");
        // Sliding keeps the speed above 10, well over the walking 6 reached by C alone.
        Assert.True(Shown(0) > 10f);
        Assert.True(Shown(2) > runningView);
    }

    // Beside the wall of the lane at x 6, 6 before its end, jumping and steering into it.
    static void StartWallRun()
    {
        Open("Level1");
        // The last line holds D into the wall while the jump is in the air, which starts the wall
        // run.
        Run("66 D", "110 W", "W LeftShift Space", "15 W D LeftShift");
    }

    [Fact]
    public void WallRunAndWallJump()
    {
        StartWallRun();
        Assert.True(Player.IsWallRunning());
        Assert.Contains("Wallrun", Text("SpeedText"));
        float onWall = Position.x;
        Run("Space", "10");
        Assert.False(Player.IsWallRunning());
        // Jumping off the wall at x 6 pushes the player back toward lower x.
        Assert.True(Position.x < onWall - 0.5f);
    }

    [Fact]
    public void WallRunEndsPastTheEndOfTheWall()
    {
        StartWallRun();
        int framesPastTheEnd = 0;
        for (int i = 0; i < 60 && Position.y > 100.01f; i++)
        {
            Run("W LeftShift");
            // Counts the frames still spent wall running beyond the wall's end at z 17.
            framesPastTheEnd += Position.z > 17 && Player.IsWallRunning() ? 1 : 0;
        }
        // At least one frame past the end is allowed, but no more than eight, so the run stops
        // soon after the wall does.
        Assert.InRange(framesPastTheEnd, 1, 8);
    }

    [Fact]
    public void WallRunEndsAfterItsDurationAndDoesNotRestartOnTheSameWall()
    {
        StartWallRun();
        Player.wallRunDuration = 0.05f;
        Run("10 W D LeftShift");
        Assert.False(Player.IsWallRunning());
        // The run ended before z 17 and above the floor, so it ended on its duration, and holding
        // D into the same wall did not start it again.
        Assert.True(Position.z < 17 && Position.y > 100.01f);
    }

    [Fact]
    public void SteepRampPullsDownhill()
    {
        Open("Level1");
        Run("40 W", "130 A", "40 W", "20");
        float z = Position.z;
        Run("30");
        Assert.Contains("Au sol", Text("SpeedText"));
        // Still grounded above y 101, the player is standing on the ramp; after thirty frames with
        // no input it has moved more than 0.2 downhill toward lower z.
        Assert.True(Position.y > 101f);
        Assert.True(Position.z < z - 0.2f);
    }

    [Fact]
    public void MouseTurnsTheBodyAndTiltsTheCameraWithinLimits()
    {
        Open("Level1");
        Run("mouse:45,0");
        Assert.Equal(90f, Player.transform.rotation.eulerAngles.y, 0.01f);
        Run("mouse:0,10");
        Transform view = Player.GetComponentInChildren<Camera>().transform;
        // Signed maps the angle into -180 to 180: 340 becomes (340 + 540) % 360 - 180 = -20, so
        // ten upward units at two degrees each tilt the camera 20° up.
        Assert.Equal(-20f, Signed(view.localRotation.eulerAngles.x), 0.01f);
        Run("mouse:0,100");
        // A hundred more units would come to 220° up, but the tilt stops at 80°.
        Assert.Equal(-80f, Signed(view.localRotation.eulerAngles.x), 0.01f);
    }

    [Fact]
    public void JumpPadThrowsThePlayerUp()
    {
        Open("Level1");
        Run("60 A");
        Assert.True(Player.GetVelocity().y > 50f);
        Assert.True(Position.y > 105f);
    }

    [Fact]
    public void InvisibleWallIsNotDrawnAndStopsThePlayer()
    {
        Open("Level1");
        Run("66 D", "240 W LeftShift");
        Assert.False(Find<MeshRenderer>("InvisibleWall").enabled);
        // The wall's renderer is off, yet sprinting into it leaves the player between z 29 and
        // 29.46.
        Assert.InRange(Position.z, 29f, 29.46f);
    }
}
