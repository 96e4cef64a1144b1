using System.IO;
using SpeedBoat;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each job run as the game runs it: the plug-in loaded once, then the game's own calls on a new ship.
/// </summary>
public class JobTests
{
    private const float Sail = 0.05f;
    private const float Backward = 0.5f;

    private static Hud hud;

    static JobTests()
    {
        // FastReverse is above the range, so it is kept at 10.
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText(
            "BepInEx/config/com.seltavel.speedboat.cfg",
            "[Speed]\nFullPlusOne = 4\nFastReverse = 50\nRowForward = 3\nRowBackward = 0.5\n");
        new GameObject("BepInEx").AddComponent<SpeedBoatPlugin>();
    }

    // A new ship after the presses: f forward, b backward.
    private static Ship ShipAfter(string presses)
    {
        Ship ship = new GameObject("Ship").AddComponent<Ship>();
        Press(ship, presses);
        return ship;
    }

    private static void Press(Ship ship, string presses)
    {
        foreach (char key in presses)
        {
            if (key == 'f')
            {
                ship.RPC_Forward();
            }
            else
            {
                ship.RPC_Backward();
            }
        }
    }

    // The force of one physics pass, after which both fields are back at their own values.
    private static float Pass(Ship ship)
    {
        ship.CustomFixedUpdate();
        Assert.Equal(Sail, ship.m_sailForceFactor);
        Assert.Equal(Backward, ship.m_backwardForce);
        return ship.m_force;
    }

    // A HUD for a player steering the ship, with the old HUD destroyed as the game does.
    private static Player Steering(Ship ship)
    {
        if (hud != null)
        {
            Object.Destroy(hud.gameObject);
        }
        hud = new GameObject("Hud").AddComponent<Hud>();
        Player player = new GameObject("Player").AddComponent<Player>();
        player.m_controlledShip = ship;
        hud.UpdateShipHud(player, 0f);
        return player;
    }

    // The plug-in's two badges follow the stock HUD's children: sail first, then reverse.
    private static TMP_Text Badge(int index)
    {
        return hud.m_shipHudRoot.transform.GetChild(3 + index).GetComponentInChildren<TMP_Text>(true);
    }

    [Fact]
    public void LoadBindsTheConfigFileWithinItsRange()
    {
        Assert.Equal(Sail * 4f, Pass(ShipAfter("ffff")));
        float back = Pass(ShipAfter("b"));
        Assert.Equal(back * 10f, Pass(ShipAfter("bb")));
    }

    [Fact]
    public void ForwardAtFullStepsUpToTwoLevelsAndBackwardStepsDownToTheGame()
    {
        Ship ship = ShipAfter("ffff");
        Assert.Equal(Sail * 4f, Pass(ship));
        Press(ship, "ff");
        Assert.Equal(Sail * 3f, Pass(ship));
        Press(ship, "b");
        Assert.Equal(Sail * 4f, Pass(ship));
        Press(ship, "b");
        Assert.Equal(Sail, Pass(ship));
        Press(ship, "b");
        Assert.Equal(Setting.Half, ship.GetSpeedSetting());
    }

    [Fact]
    public void BackwardInBackSelectsFastReverseAndForwardLeavesIt()
    {
        Ship ship = ShipAfter("bbb");
        Assert.Equal(-Backward * 0.5f * 10f, Pass(ship));
        Press(ship, "f");
        Assert.Equal(Setting.Back, ship.GetSpeedSetting());
        Assert.Equal(-Backward * 0.5f, Pass(ship));
        Press(ship, "f");
        Assert.Equal(Setting.Stop, ship.GetSpeedSetting());
    }

    [Fact]
    public void APassScalesTheForceOfEachSetting()
    {
        Assert.Equal(Sail * 4f, Pass(ShipAfter("ffff")));
        Assert.Equal(Sail * 3f, Pass(ShipAfter("fffff")));
        Assert.Equal(Backward * 3f, Pass(ShipAfter("f")));
        Assert.Equal(-Backward * 0.5f, Pass(ShipAfter("b")));
        Assert.Equal(-Backward * (0.5f * 10f), Pass(ShipAfter("bb")));
    }

    [Fact]
    public void ALevelEndsWithItsSettingOrWhenTheShipIsDisabled()
    {
        Ship ship = ShipAfter("ffff");
        // The game can change the setting without the forward and backward keys.
        ship.m_speed = Setting.Half;
        Assert.Equal(Sail / 2f, Pass(ship));

        ship = ShipAfter("ffff");
        ship.gameObject.SetActive(false);
        ship.gameObject.SetActive(true);
        Assert.Equal(Sail, Pass(ship));
    }

    [Fact]
    public void BadgesShowTheirLevelJustRightOfTheirIcons()
    {
        Player player = Steering(ShipAfter("fffff"));
        RectTransform icon = (RectTransform)hud.m_rudderFastForward.transform;
        Assert.Equal("+2", Badge(0).text);
        Assert.True(Badge(0).gameObject.activeSelf);
        Assert.False(Badge(1).gameObject.activeSelf);
        // The icon is 32 wide about its centre; the badge starts 4 past its right edge.
        Assert.Equal(icon.position.x + 16f + 4f, Badge(0).rectTransform.position.x);
        Assert.Equal(icon.position.y, Badge(0).rectTransform.position.y);

        player.m_controlledShip = ShipAfter("bb");
        hud.UpdateShipHud(player, 0f);
        Assert.Equal("fast", Badge(1).text);
        Assert.True(Badge(1).gameObject.activeSelf);
        Assert.False(Badge(0).gameObject.activeSelf);
        Assert.Equal(hud.m_rudderBackward.transform.position.y, Badge(1).rectTransform.position.y);
    }

    [Fact]
    public void BadgesHideWithNoShipSteeredOrTheirIconHidden()
    {
        Player player = Steering(ShipAfter("ffff"));
        // Hiding the whole HUD hides the icons with it.
        hud.gameObject.SetActive(false);
        hud.UpdateShipHud(player, 0f);
        Assert.False(Badge(0).gameObject.activeSelf);

        hud.gameObject.SetActive(true);
        player.m_controlledShip = null;
        hud.UpdateShipHud(player, 0f);
        Assert.False(Badge(0).gameObject.activeSelf);
    }

    [Fact]
    public void BadgesAreMadeAgainOnANewHud()
    {
        Steering(ShipAfter("ffff"));
        Hud old = hud;
        Steering(ShipAfter("ffff"));
        Assert.NotSame(old, hud);
        Assert.Equal("+1", Badge(0).text);
        Assert.True(Badge(0).gameObject.activeSelf);
        Assert.Same(hud.GetComponentInChildren<TMP_Text>(true).font, Badge(0).font);
    }
}
