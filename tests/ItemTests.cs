/*
 * Checks the pickups, the timed effects list, the shop and the elevator of Level1, then the
 * crosshair and the dropdown sample of Level2, by playing input lines and reading the resulting
 * player fields and UI texts. The pickup test also captures console output to check the collection
 * messages.
 */
using Console = System.Console;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : SceneTest
{
    [Fact]
    public void PickupsApplyTheirEffectsAndListThem()
    {
        Open("Level1");
        // Console output is redirected to the StringWriter so the "collecté" messages printed
        // while playing can be searched below.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // The first pickup reached is the speed boost: walkSpeed 6 × 1.5 = 9.
            Run("40 S");
            Assert.Equal(9f, Player.walkSpeed, 0.01f);
            Run("200 S");
        }
        finally
        {
            // Restoring in finally puts console output back even when the assertion at 89 fails,
            // so later tests do not keep writing into this StringWriter.
            Console.SetOut(console);
        }
        // Speed boost then speed debuff, jump boost, gravity debuff: all 1.5.
        Assert.Equal(6f, Player.walkSpeed, 0.01f);
        // The jump force of 10.5 is 7 × 1.5.
        Assert.Equal(10.5f, Player.jumpForce, 0.01f);
        // The gravity of 30 is 20 × 1.5.
        Assert.Equal(30f, Player.gravity, 0.01f);
        string list = Text("EffectsText");
        Assert.All(new[] { "Vitesse +", "Saut +", "Vitesse -", "Gravité +" }, effect => Assert.Contains(effect, list));
        // The single EffectIcon carries the sprite of the gravity debuff, the last of the four
        // effects collected.
        Assert.Equal("GravityDebuffIcon", Find<Image>("EffectIcon").sprite.name);
        Assert.Contains("Health Boost collecté", log.ToString());
        Assert.Contains("Double Jump collecté", log.ToString());
        // A collected pickup is no longer found by name in the scene.
        Assert.Null(GameObject.Find("PickupDoubleJump"));
    }

    [Fact]
    public void TemporarySpeedBoostEndsAfterItsDuration()
    {
        Open("Level1");
        Run("40 S");
        Assert.Equal(9f, Player.walkSpeed, 0.01f);
        Assert.Equal(18f, Player.runSpeed, 0.01f);
        Run("600");
        // Once the boost expires both speeds fall back by the same factor: 9 / 1.5 = 6 and 18 /
        // 1.5 = 12.
        Assert.Equal(6f, Player.walkSpeed, 0.01f);
        Assert.Equal(12f, Player.runSpeed, 0.01f);
        Assert.Equal("", Object.FindFirstObjectByType<CollectibleManager>().activeEffectsText.text);
        // With no effect left, the list text is emptied and the panel can no longer be found by
        // name.
        Assert.Null(GameObject.Find("EffectPanel"));
    }

    [Fact]
    public void EffectCollectedAgainRestartsItsTimer()
    {
        Open("Level1");
        CollectibleManager effects = Object.FindFirstObjectByType<CollectibleManager>();
        effects.AddEffect("Vitesse +", 10f, CollectibleItem.CollectibleType.SpeedBoost);
        Run("300");
        // Adding an effect that is already active lists it once, at its full 10 s again rather
        // than the remainder or a sum.
        effects.AddEffect("Vitesse +", 10f, CollectibleItem.CollectibleType.SpeedBoost);
        // The expected number goes through ToString("F1") in the current culture so its decimal
        // separator matches the text built by the manager.
        Assert.Equal("Effets actifs:\nVitesse +: " + (10f).ToString("F1") + "s\n", Text("EffectsText"));
        Run("400");
        // The effect is still listed here because its countdown restarted at the second AddEffect.
        Assert.Contains("Vitesse +", Text("EffectsText"));
        Run("200");
        Assert.Equal("", effects.activeEffectsText.text);
    }

    [Fact]
    public void ShopBuysUpgradesAndRefusesWhatItCannotSell()
    {
        Open("Level1");
        Run("P", "30 W");
        Assert.True(GameObject.Find("ShopPanel").activeSelf);
        Assert.False(Player.canMove);
        // While the shop is open the player cannot move, so thirty frames of W leave it exactly at
        // the spawn.
        Assert.Equal(Scenes.Spawn, Position);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        Run("click BuySpeed");
        Assert.Equal("Points: 50", Text("CurrencyText"));
        Assert.Equal("Niveau: 1/5", Text("SpeedLevel"));
        Assert.Equal("100", Text("SpeedCost"));
        // One speed level raises walkSpeed by a factor of 1.2: 6 × 1.2 = 7.2.
        Assert.Equal(7.2f, Player.walkSpeed, 0.01f);

        Run("click BuySpeed");
        // With 50 points against a cost of 100, the purchase is refused and neither points nor
        // level change.
        Assert.Equal("Fonds insuffisants!", Text("NotificationText"));
        Assert.Equal("Points: 50", Text("CurrencyText"));
        Assert.Equal("Niveau: 1/5", Text("SpeedLevel"));

        Object.FindFirstObjectByType<ShopSystem>().AddCurrency(1500);
        Assert.Equal("Points: 1550", Text("CurrencyText"));
        Run("click BuySpeed", "click BuySpeed", "click BuySpeed", "click BuySpeed");
        // Four more purchases take the level from 1 to 5, after which the cost reads MAX.
        Assert.Equal("MAX", Text("SpeedCost"));
        string points = Text("CurrencyText");
        Run("click BuySpeed");
        Assert.Equal("Niveau maximum atteint!", Text("NotificationText"));
        // A purchase at the maximum level takes no points.
        Assert.Equal(points, Text("CurrencyText"));
        Assert.Equal("Niveau: 5/5", Text("SpeedLevel"));

        Run("P");
        Assert.Null(GameObject.Find("ShopPanel"));
        Assert.True(Player.canMove);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ElevatorLoadsLevel2OnlyOnceItsLevelsAreNamed()
    {
        Open("Level1");
        // With nextLevelName set to "Default1", riding the elevator keeps the Level1 player.
        Object.FindFirstObjectByType<ElevatorScript>().nextLevelName = "Default1";
        Run("60 D", "40 S");
        Assert.NotNull(Object.FindFirstObjectByType<FPSController>());

        Open("Level1");
        Run("60 D", "40 S");
        // With the scene's own value, the same moves load Level2, where a PlayerController
        // replaces the FPSController.
        Assert.Null(Object.FindFirstObjectByType<FPSController>());
        Assert.NotNull(Object.FindFirstObjectByType<PlayerController>());
    }

    [Fact]
    public void CrosshairIsBuiltOnTheOverlayCanvas()
    {
        Open("Level1");
        Run("1");
        Transform crosshair = GameObject.Find("Crosshair").transform;
        Assert.Same(GameObject.Find("Canvas").transform, crosshair.parent);
        foreach (string line in new[] { "TopLine", "RightLine", "BottomLine", "LeftLine", "CenterDot" })
        {
            Assert.Same(crosshair, GameObject.Find(line).transform.parent);
            Assert.NotNull(GameObject.Find(line).GetComponent<Image>());
        }
    }

    [Fact]
    public void DropdownSampleShowsBothSelectionsOrTheError()
    {
        Open("Level2");
        Run("click SubmitButton");
        Assert.Equal("Error: Please make a selection", Text("DropdownResult"));
        // The dropdown without a placeholder is set to 2 and the one with a placeholder to 1, and
        // the result lists them in that order.
        Run("pick DropdownWithoutPlaceholder 2", "pick DropdownWithPlaceholder 1", "click SubmitButton");
        Assert.Equal("Selected values:\n2 - 1", Text("DropdownResult"));
    }
}
