// Stand-in for the host game's classes that the plug-in calls, with what the host's part needs to
// run them: one peer, flat ground, no networking. The methods the plug-in patches are kept out of
// line, so that every caller goes through the patch.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public readonly record struct ZDOID(long UserID, uint ID)
{
    public override string ToString() => $"{UserID}:{ID}";
}

/// <summary>
/// A networked object of the world: a new id for each new object, or the saved id that the world
/// recreates it with.
/// </summary>
public class ZNetView : MonoBehaviour
{
    private static readonly long s_userID = System.Random.Shared.Next();
    private static uint s_nextID;
    /// <summary>
    /// Set by the world just before it recreates a saved object.
    /// </summary>
    public static ZDOID? m_initZDOID;
    internal ZDOID m_zdoid;

    private void Awake()
    {
        m_zdoid = m_initZDOID ?? new ZDOID(s_userID, ++s_nextID);
        m_initZDOID = null;
        ZNetScene.instance.m_instances.Add(this);
    }
}

public class ZNetScene
{
    public static ZNetScene instance;
    public readonly List<GameObject> m_prefabs = new();
    /// <summary>
    /// The objects in the world.
    /// </summary>
    public readonly List<ZNetView> m_instances = new();

    public GameObject? GetPrefab(string name)
    {
        return m_prefabs.FirstOrDefault((prefab) => prefab.name == name);
    }

    public void Destroy(GameObject gameObject)
    {
        m_instances.Remove(gameObject.GetComponent<ZNetView>()!);
    }
}

public class Character : MonoBehaviour
{
    public float m_health = 100f;
    public float m_walkSpeed = 5f;
    public float m_speed = 10f;
    public float m_runSpeed = 20f;
    public float m_turnSpeed = 300f;
    public float m_runTurnSpeed = 300f;
    private float m_currentHealth;
    private Character? m_attackTarget;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        m_currentHealth = m_health;
    }

    public ZDOID GetZDOID()
    {
        return GetComponent<ZNetView>()!.m_zdoid;
    }

    public float GetHealthPercentage()
    {
        return m_currentHealth / m_health;
    }

    /// <summary>
    /// A hit: health drops, the AI learns of it, and at zero the character dies.
    /// </summary>
    public void Damage(float damage, Character attacker)
    {
        m_currentHealth -= damage;
        GetComponent<MonsterAI>()?.OnDamaged(damage, attacker);
        if (m_currentHealth <= 0)
        {
            OnDeath();
        }
    }

    /// <summary>
    /// Health set outright, with no hit, as the world does; at zero the character dies.
    /// </summary>
    public void SetHealth(float health)
    {
        m_currentHealth = health;
        if (m_currentHealth <= 0)
        {
            OnDeath();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDeath()
    {
        ZNetScene.instance.Destroy(gameObject);
    }

    public bool StartAttack(Character target, bool secondaryAttack)
    {
        m_attackTarget = target;
        return true;
    }

    public Character? GetAttackTarget()
    {
        return m_attackTarget;
    }
}

public class Player : Character
{
    public static Player? m_localPlayer;
    internal static readonly List<Player> s_players = new();

    private void Awake()
    {
        s_players.Add(this);
        m_localPlayer ??= this;
    }

    public static int GetPlayersInRangeXZ(Vector3 point, float range)
    {
        return s_players.Count((player) => DistanceXZ(player.transform.position, point) < range);
    }

    private static float DistanceXZ(Vector3 a, Vector3 b)
    {
        var d = a - b;
        d.y = 0;
        return d.magnitude;
    }
}

public class MonsterAI : MonoBehaviour
{
    private Character? m_targetCreature;

    /// <summary>
    /// Called on every hit; how the AI reacts is the game's own.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDamaged(float damage, Character attacker)
    {
    }

    /// <summary>
    /// Targets the nearest player, or none when no player is in the world.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateTarget()
    {
        var position = transform.position;
        m_targetCreature = Player.s_players.OrderBy((player) => (player.transform.position - position).magnitude).FirstOrDefault();
    }

    public Character? GetTargetCreature()
    {
        return m_targetCreature;
    }
}

public class ZNet
{
    public static ZNet instance;
    private long m_worldUID;

    public long GetWorldUID()
    {
        return m_worldUID;
    }

    /// <summary>
    /// Starts the world afresh; the host recreates what it saved of the world.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadWorld(long worldUID)
    {
        m_worldUID = worldUID;
        ZNetScene.instance.m_instances.Clear();
        Player.s_players.Clear();
        Player.m_localPlayer = null;
    }

    /// <summary>
    /// Writing the world's own objects is the game's; nothing of them is kept here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(bool sync)
    {
    }
}

public class ZoneSystem
{
    public static ZoneSystem instance;
    /// <summary>
    /// The ground is flat, at the height the world sets.
    /// </summary>
    public float m_groundHeight;

    public float GetSolidHeight(Vector3 p)
    {
        return m_groundHeight;
    }
}

public class MessageHud
{
    public enum MessageType
    {
        TopLeft = 1,
        Center = 2,
    }

    public static MessageHud instance;
    /// <summary>
    /// What the HUD has shown, kept for the host to print.
    /// </summary>
    public readonly List<string> m_shown = new();

    /// <summary>
    /// Reaches every peer's HUD; here the one peer.
    /// </summary>
    public void MessageAll(MessageType type, string text)
    {
        ShowMessage(type, text);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowMessage(MessageType type, string text)
    {
        m_shown.Add(text);
    }
}
