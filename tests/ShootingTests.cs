/*
 * Checks the targets, score, accuracy, door and session timer, mostly in Level1, by aiming the
 * view with ShootAt at a target's position and firing. Level2 is used to check PlayerController's
 * aiming, reset and cursor release.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShootingTests : SceneTest
{
    static Target[] Targets() { return Object.FindObjectsByType<Target>(FindObjectsSortMode.None); }

    static int ShootFirstTarget() { return Shoot(Targets()[0]); }

    static int Shoot(Target target)
    {
        // Two degrees per mouse unit matches the FPSController turning rate checked in
        // MovementTests.
        ShootAt(target.transform.position, Player.transform, Player.GetComponentInChildren<Camera>().transform, 2f);
        return target.pointValue;
    }

    [Fact]
    public void ShotAddsPointsAndHitWhileMissCountsOnlyAShot()
    {
        Open("Level1");
        Run("60");
        int points = ShootFirstTarget();
        Assert.Equal("Score: " + points, Text("ScoreText"));
        Assert.Equal("Cibles touchées: 1", Text("TargetsHitText"));
        // The percentage is taken from "Précision: 100.0%" by splitting on the space and trimming
        // the percent sign, and compared in the current culture's F1 format.
        Assert.Equal((100f).ToString("F1"), Text("AccuracyText").Split(' ')[1].TrimEnd('%'));
        // Tilting 60° up aims away from the targets, so the shot misses: one hit in two shots is
        // 50.0.
        Run("mouse:0,30", "Mouse0");
        Assert.Equal("Score: " + points, Text("ScoreText"));
        Assert.Equal((50f).ToString("F1"), Text("AccuracyText").Split(' ')[1].TrimEnd('%'));
    }

    [Fact]
    public void TargetsFillTheGridSmallerOnesAreWorthMoreAndTheSessionClearsThem()
    {
        Open("Level1");
        Run("120");
        // Sorted by scale, targets[0] is the smallest, and the assertion below shows it is worth
        // more points than the largest.
        Target[] targets = Targets().OrderBy(t => t.transform.localScale.x).ToArray();
        Assert.Equal(3, targets.Length);
        foreach (Target target in targets)
        {
            Vector3 p = target.transform.position;
            Assert.Contains(p.x, new[] { -2f, 0f, 2f });
            // Spawn cells form a 3 × 3 grid at x -2, 0, 2 and y 100, 102, 104, all at z 9.
            Assert.Contains(p.y, new[] { 100f, 102f, 104f });
            Assert.Equal(9f, p.z);
        }
        Assert.True(targets[0].pointValue > targets[2].pointValue);

        // Targets left alone expire after their lifetime and new ones take their place.
        Run("240");
        // Unity's equality operator treats destroyed targets as null, so every one of the first
        // three has expired.
        Assert.All(targets, t => Assert.True(t == null));
        Assert.NotEmpty(Targets());

        Run("3600");
        Assert.Empty(Targets());
        // Once the session timer reaches 0 s, all targets are cleared and none spawn in the next
        // sixty frames.
        Assert.Equal("Temps: 0s", Text("TimeText"));
        Run("60");
        Assert.Empty(Targets());
    }

    [Fact]
    public void DoorOpensAfterFiveHitsAndResets()
    {
        Open("Level1");
        Transform door = GameObject.Find("Door").transform;
        for (int hit = 1; hit <= 5; hit++)
        {
            Run("30");
            // The door stays shut through the first four hits, and also before the fifth.
            Assert.Equal(Quaternion.identity, door.rotation);
            ShootFirstTarget();
        }
        Run("90");
        Assert.Equal(90f, door.rotation.eulerAngles.y, 0.01f);
        Object.FindFirstObjectByType<DoorController>().ResetDoor();
        // ResetDoor closes the door at once, without playing any frames.
        Assert.Equal(Quaternion.identity, door.rotation);
    }

    [Fact]
    public void PlayerControllerAimsShootsResetsAndFreesTheCursor()
    {
        Open("Level2");
        Run("60");
        PlayerController player = Object.FindFirstObjectByType<PlayerController>();
        Transform view = player.playerCamera;
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Run("mouse:0,-400");
        // PlayerController turns half a degree per unit: -400 units would be 200° down, but the
        // tilt stops at 90°.
        Assert.Equal(90f, Signed(view.localRotation.eulerAngles.x), 0.1f);

        Target target = Targets()[0];
        ShootAt(target.transform.position, player.transform, view, 0.5f);
        Assert.Equal("Score: " + target.pointValue, Text("ScoreText"));

        Run("R");
        // R resets the camera tilt and the body turn to identity.
        Assert.Equal(Quaternion.identity, view.localRotation);
        Assert.Equal(Quaternion.identity, player.transform.rotation);
        Run("Escape");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void AccuracyIsZeroBeforeAnyShot()
    {
        Open("Level1");
        Run("1");
        Assert.Equal("Précision: " + (0f).ToString("F1") + "%", Text("AccuracyText"));
    }

    [Fact]
    public void FullGridFallsBackToRandomPositionsUntilAHitFreesACell()
    {
        Open("Level1");
        TargetManager manager = Object.FindFirstObjectByType<TargetManager>();
        manager.maxTargets = 12;
        manager.minSpawnInterval = manager.maxSpawnInterval = 0.02f;
        Run("60");
        Vector3[] positions = Targets().Select(t => t.transform.position).ToArray();
        Assert.Equal(12, positions.Length);
        Vector3[] offGrid = positions.Where(p => p.z != 9f).ToArray();
        // Only nine grid cells exist, so three of the twelve targets are placed elsewhere, at
        // least at y 102 and within 15 of the manager.
        Assert.Equal(3, offGrid.Length);
        Assert.All(offGrid, p => Assert.True(p.y >= 102f && (p - manager.transform.position).magnitude <= 15f));

        Shoot(Targets().First(t => t.transform.position.z == 9f));
        Run("10");
        Assert.Equal("Cibles touchées: 1", Text("TargetsHitText"));
        // After the hit, a new target fills the freed grid cell, bringing the grid back to nine.
        Assert.Equal(9, Targets().Count(t => t.transform.position.z == 9f));
    }
}
