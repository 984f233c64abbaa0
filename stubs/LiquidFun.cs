// Stand-in for the LiquidFun plug-in (LP* classes) and its native library, which can't be had here: a plain
// world where particles and dynamic bodies fall by the world's gravity, rest inside the glass (two walls and a
// bottom, open top) and are removed once they leave the view. Not the plug-in's code; only what the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LPBodyTypes { Static, Kinematic, Dynamic }

public static class LPHandles
{
    static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
    internal static IntPtr Of(object o, ref IntPtr ptr)
    {
        if (ptr == IntPtr.Zero) handles[ptr = (IntPtr)(handles.Count + 1)] = o;
        return ptr;
    }
    internal static T Get<T>(IntPtr ptr) where T : class => handles.TryGetValue(ptr, out var o) ? o as T : null;
}

public class LPParticle { public Vector2 position, velocity; public Color color; }

public class LPManager : MonoBehaviour
{
    public Vector2 Gravity = new Vector2(0, -9.81f);
    public LPParticleSystem[] ParticleSystems;
    // The stand-in's glass, in world units: walls at its left and right, bottom at y, open top.
    public Rect Glass = new Rect(-2.5f, -4, 5, 7);
    internal Vector2 worldGravity;
    internal readonly List<LPBody> bodies = new List<LPBody>();
    IntPtr ptr;
    public IntPtr GetPtr() => LPHandles.Of(this, ref ptr);

    void Awake() { worldGravity = Gravity; }

    void FixedUpdate()
    {
        foreach (var system in ParticleSystems)
            system.Particles.RemoveAll(p => Move(ref p.position, ref p.velocity));
        foreach (var body in bodies.ToArray())
        {
            if (!body || body.BodyType != LPBodyTypes.Dynamic) continue;
            Vector2 p = body.transform.position;
            Move(ref p, ref body.velocity);
            body.transform.position = p;
        }
    }

    // One step of fall; true when the point has left the view.
    bool Move(ref Vector2 p, ref Vector2 v)
    {
        var dt = Time.fixedDeltaTime;
        v += worldGravity * dt;
        var next = p + v * dt;
        float left = Glass.x, right = Glass.x + Glass.width, bottom = Glass.y, top = Glass.y + Glass.height;
        if (p.x > left && p.x < right && p.y > bottom && p.y <= top)
        {
            if (next.x <= left) { next.x = left + 0.01f; v.x = 0; }
            if (next.x >= right) { next.x = right - 0.01f; v.x = 0; }
            if (next.y <= bottom) { next.y = bottom + 0.01f; v.y = 0; }
        }
        p = next;
        return Mathf.Abs(p.x) >= 9 || Mathf.Abs(p.y) >= 13;
    }
}

public class LPParticleSystem : MonoBehaviour
{
    public readonly List<LPParticle> Particles = new List<LPParticle>();
    IntPtr ptr;
    public IntPtr GetPtr() => LPHandles.Of(this, ref ptr);
}

public class LPParticleGroup : MonoBehaviour { public Color _Color = Color.white; }
public class LPParticleGroupBox : LPParticleGroup { }

// While spawning, adds particles of its group's colour at its position, rate a second.
public class LPParticleSpawner : MonoBehaviour
{
    public LPParticleSystem system;
    public float rate = 100;
    bool spawning;
    float due;
    public void StartSpawning() => spawning = true;
    public void StopSpawning() => spawning = false;

    void FixedUpdate()
    {
        if (!spawning) return;
        due += rate * Time.fixedDeltaTime;
        var color = GetComponent<LPParticleGroup>()._Color;
        for (; due >= 1; due--) system.Particles.Add(new LPParticle { position = transform.position, color = color });
    }
}

public class LPFixture : MonoBehaviour
{
    // The shape: a box of this size round the place it is used at.
    public Vector2 Size = new Vector2(6, 10);
    IntPtr ptr;
    public IntPtr GetShape() => LPHandles.Of(this, ref ptr);
}

public class LPBody : MonoBehaviour
{
    public LPBodyTypes BodyType = LPBodyTypes.Dynamic;
    internal Vector2 velocity;
    LPManager manager;
    public void Initialise(LPManager lpManager) { manager = lpManager; manager.bodies.Add(this); }
    public void Delete()
    {
        manager?.bodies.Remove(this);
        Destroy(gameObject);
    }
}

public static class LPAPIWorld
{
    public static void SetWorldGravity(IntPtr world, float gravityX, float gravityY) => LPHandles.Get<LPManager>(world).worldGravity = new Vector2(gravityX, gravityY);
}

public static class LPAPIParticleSystems
{
    public static void DestroyParticlesInShape(IntPtr particleSystem, IntPtr shape, float x, float y, float angle, bool callListener)
    {
        var size = LPHandles.Get<LPFixture>(shape).Size;
        var turn = Quaternion.Euler(0, 0, -angle * Mathf.Rad2Deg);
        LPHandles.Get<LPParticleSystem>(particleSystem).Particles.RemoveAll(p =>
        {
            Vector2 local = turn * (Vector3)(p.position - new Vector2(x, y));
            return Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2;
        });
    }
}
