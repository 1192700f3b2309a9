// Small makers for the Main scene's objects and prefabs (blank art, plain physics).
using UnityEngine;

public static class MainMake
{
    /// <summary>A prefab root (belongs to no scene until Instantiate clones it).</summary>
    public static GameObject Prefab(string name, string tag = null, int layer = 0)
    {
        return Tagged(EngineLoop.CreatePrefab(name), tag, layer);
    }

    /// <summary>A child of parent at local (x, y).</summary>
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, string tag = null, int layer = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        return Tagged(go, tag, layer);
    }

    static GameObject Tagged(GameObject go, string tag, int layer)
    {
        if (tag != null) go.tag = tag;
        go.layer = layer;
        return go;
    }

    /// <summary>A sprite renderer on go showing a blank sprite named after it.</summary>
    public static SpriteRenderer Sprite(GameObject go)
    {
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = Make.Sprite(go.name);
        return r;
    }

    /// <summary>A rigidbody with a circle trigger of radius r.</summary>
    public static Rigidbody2D Body(GameObject go, float r, RigidbodyType2D type = RigidbodyType2D.Kinematic)
    {
        var rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = type;
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = r;
        c.isTrigger = true;
        return rb;
    }

    /// <summary>A Shooter on a child of parent, facing angle degrees (0 is up).</summary>
    public static Shooter Shooter(GameObject parent, string name, ObjectPool.BulletType type, float power, float damage, float cycle, float angle = 0)
    {
        var go = Child(parent, name);
        go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        var s = go.AddComponent<Shooter>();
        s.bulletType = type;
        s.bulletColor = new Gradient();
        s.shotPower = power;
        s.damage = damage;
        s.cycle = cycle;
        s.spreadType = global::Shooter.SpreadType.Regular;
        return s;
    }
}
