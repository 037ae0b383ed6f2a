/*
 * Defines the boost items and the random draws for gifts. GiftManager is a lazily created
 * singleton that builds two fixed boost lists and finds a boost by Id across both. It can draw a
 * random boost Id from either list and picks the win-page gift type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoostObject
{
    public int Id;
    public string name;
    public string desc;
    public int days;

    public BoostObject(int id, string name, string desc, int days)
    {
        this.Id = id;
        this.name = name;
        this.desc = desc;
        this.days = days;
    }
}

public class GiftManager
{
    private static GiftManager instance = null;
    public List<BoostObject> BoostObjects1;
    public List<BoostObject> BoostObjects2;
    public int[] canUpgradeLevels = new int[16]
    {
        13,
        19,
        22,
        28,
        40,
        54,
        104,
        108,
        121,
        129,
        137,
        165,
        187,
        194,
        201,
        208
    };

    public static GiftManager Instance
    {
        get
        {
            if (instance == null)
                instance = new GiftManager();
            return instance;
        }
    }

    private GiftManager()
    {
        this.BoostObjects1 = new List<BoostObject>();
        this.BoostObjects2 = new List<BoostObject>();
        this.BoostObjects1.Add(new BoostObject(1, "toothbrush", "10", 10));
        this.BoostObjects1.Add(new BoostObject(2, "toothpaste", "10", 10));
        this.BoostObjects1.Add(new BoostObject(3, "towel", "10", 10));
        this.BoostObjects2.Add(new BoostObject(4, "water", "10", 10));
        this.BoostObjects2.Add(new BoostObject(5, "cola", "10", 10));
    }

    public BoostObject GetboostObjectbyId(int id)
    {
        // Searches the first list, then the second; List.Find gives null when neither holds the
        // Id.
        BoostObject boostObject = this.GetBoostObject1(id);
        if (boostObject == null)
            boostObject = this.GetBoostObject2(id);
        return boostObject;
    }

    public BoostObject GetBoostObject1(int id)
    {
        return this.BoostObjects1.Find(x => x.Id == id);
    }

    public BoostObject GetBoostObject2(int id)
    {
        return this.BoostObjects2.Find(x => x.Id == id);
    }

    public int GetRandomBoostObjct1()
    {
        // The integer Random.Range excludes its upper bound, so this yields 1 to Count. That
        // matches the Ids only because the first list holds Ids 1, 2 and 3.
        return UnityEngine.Random.Range(1, this.BoostObjects1.Count + 1);
    }

    public int GetRandomBoostObjct2()
    {
        // Draws from the first Id to the last Id inclusive, 4 or 5 here. This needs the second
        // list's Ids to be consecutive and ascending.
        return UnityEngine.Random.Range(this.BoostObjects2[0].Id, this.BoostObjects2[this.BoostObjects2.Count - 1].Id + 1);
    }

    public GiftType GetWinpageGiftType()
    {
        // Values 0 to 67 out of 0 to 99 pick a spin type, a 68% chance; the other 32% give
        // Coin_25.
        if (UnityEngine.Random.Range(0, 100) < 68)
            return this.GetRandomSpinType();
        return GiftType.Coin_25;
    }

    private GiftType GetRandomSpinType()
    {
        // Range(0, 2) gives 0 or 1, so each spin type comes out half the time, 34% of all win-page
        // gifts.
        return UnityEngine.Random.Range(0, 2) != 1 ? GiftType.SpinReward : GiftType.SpinReward_Box;
    }
}
