// Stands in for the game the plug-in patches: its ship, the player steering it and the ship's part of the HUD.
using SpeedBoat;
using TMPro;
using UnityEngine;

public class Ship : MonoBehaviour
{
    // The stock settings from slowest backward to fastest forward.
    private static readonly Setting[] Steps = { Setting.Back, Setting.Stop, Setting.Slow, Setting.Half, Setting.Full };

    public float m_sailForceFactor = 0.05f;
    public float m_backwardForce = 0.5f;
    public Setting m_speed = Setting.Stop;
    // The force of the last physics pass, forward positive.
    public float m_force;

    public Setting GetSpeedSetting()
    {
        return m_speed;
    }

    public void RPC_Forward()
    {
        Step(1);
    }

    public void RPC_Backward()
    {
        Step(-1);
    }

    private void Step(int by)
    {
        int index = System.Array.IndexOf(Steps, m_speed) + by;
        m_speed = Steps[System.Math.Clamp(index, 0, Steps.Length - 1)];
    }

    public void CustomFixedUpdate()
    {
        m_force = m_speed switch
        {
            Setting.Full => m_sailForceFactor,
            Setting.Half => m_sailForceFactor / 2f,
            Setting.Slow => m_backwardForce,
            Setting.Back => -m_backwardForce,
            _ => 0f
        };
    }

    private void OnDisable()
    {
    }
}

public class Player : MonoBehaviour
{
    public Ship m_controlledShip;

    public Ship GetControlledShip()
    {
        return m_controlledShip;
    }
}

public class Hud : MonoBehaviour
{
    public GameObject m_shipHudRoot;
    public GameObject m_rudderFastForward;
    public GameObject m_rudderBackward;

    private void Awake()
    {
        m_shipHudRoot = Child("ShipHud", transform, new Vector3(0f, -300f, 0f));
        Child("Speed", m_shipHudRoot.transform, new Vector3(0f, 0f, 0f)).AddComponent<TextMeshProUGUI>().font =
            new TMP_FontAsset();
        m_rudderFastForward = Child("RudderFastForward", m_shipHudRoot.transform, new Vector3(100f, 40f, 0f));
        m_rudderBackward = Child("RudderBackward", m_shipHudRoot.transform, new Vector3(100f, -40f, 0f));
    }

    private static GameObject Child(string name, Transform parent, Vector3 position)
    {
        GameObject obj = new GameObject(name, typeof(RectTransform));
        obj.transform.SetParent(parent, false);
        obj.transform.position = position;
        ((RectTransform)obj.transform).sizeDelta = new Vector2(32f, 32f);
        return obj;
    }

    public void UpdateShipHud(Player player, float dt)
    {
        Ship ship = player.GetControlledShip();
        m_shipHudRoot.SetActive(ship != null);
        if (ship != null)
        {
            m_rudderFastForward.SetActive(ship.GetSpeedSetting() == Setting.Full);
            m_rudderBackward.SetActive(ship.GetSpeedSetting() == Setting.Back);
        }
    }
}
