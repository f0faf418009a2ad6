/*
 * Holds fixed weapon and map tables that Init builds and the getters read by array index. Init
 * must run before any getter, and an out-of-range ID throws from the array access.
 */
using UnityEngine;

public class StaticGameData
{
    WeaponData[] weapons;
    MapData[] maps;

    public void Init()
    {
        weapons = new WeaponData[] 
        {
            new WeaponData(0, "Pistol", 1f, 10f, 1),
            new WeaponData(1, "Bullet Pistol", 1f, 10f, 2)
        };

        maps = new MapData[] 
        {
            new MapData(25f, 20f, 0),

        };
    }

    public WeaponData GetWeaponData(int ID) 
    {
        return weapons[ID];
    }

    public MapData GetMapData(int ID) 
    {
        return maps[ID];
    }
}

/// <summary>
/// Weapon definitions are read-only after construction and exposed through getter-only properties
/// with a trailing underscore.
/// </summary>
public class WeaponData 
{
    private int ID;
    private string Name;
    private float Damage;
    private float Knockback;
    private int BulletType;

    public WeaponData(int id, string name, float damage, float knockback, int bulletTypeID) 
    {
        ID = id;
        Name = name;
        Damage = damage;
        Knockback = knockback;
        BulletType = bulletTypeID;
    }

    public int ID_ { get { return ID; } }
    public string Name_ { get { return Name; } }
    public float Damage_ { get { return Damage; } }
    public float Knockback_ { get { return Knockback; } }
    public int BulletType_ { get { return BulletType; } }
}

/// <summary>
/// XSize and YSize are half-extents that Map mirrors around the origin to build its collider.
/// </summary>
public class MapData 
{
    private float xSize;
    private float ySize;
    private int backgroundID;

    public MapData(float xSize, float ySize, int backgroundID) 
    {
        this.xSize = xSize;
        this.ySize = ySize;
        this.backgroundID = backgroundID;
    }

    public float XSize { get { return xSize; } }
    public float YSize { get { return ySize; } }
    public int BackgroundID { get { return backgroundID; } }
}
