/*
 * Keeps a registry of pets keyed by pet name. Each entry pairs a KPet prefab from
 * Resources/Prefabs/Pets with the KPetModel from Resources/Prefabs/Models/Pets that carries the
 * same name. The registry is filled in Start, so lookups made before then return null or false.
 * SpawnPet reuses a pet's single instance, reactivating it or instantiating it the first time, and
 * DespawnPet only deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class KPetManager : MonoBehaviour
{
    /// <summary>
    /// One entry per pet name; prefab or model stays null if only one side was found under that
    /// name.
    /// </summary>
    private class PetParams
    {
        public KPet petObj;
        public KPet petPrefab;
        public KPetModel petModel;

        public KPet SpawnPet()
        {
            // The stored instance is reused, so each name has at most one live pet.
            if (petObj)
            {
                petObj.gameObject.SetActive(true);
            }
            else if (petPrefab)
            {
                petObj = Instantiate(petPrefab) as KPet;
            }
            return petObj;
        }

        public bool DespawnPet()
        {
            if (petObj)
            {
                petObj.gameObject.SetActive(false);
                return true;
            }
            return false;
        }
    }

    public static KPetManager Instance;

    private Dictionary<string, PetParams> _petParamsDictionary = new Dictionary<string, PetParams>();

    /// <summary>
    /// The getter reads KGameState, so the static field only mirrors the last value set.
    /// </summary>
    private static string _currentPet;
    public static string currentPet
    {
        get
        {
            return KGameState.GetString("currentPet");
        }
        set
        {
            _currentPet = value;
            KGameState.SetString("currentPet", value);
        }
    }

    public GameObject GetPetModel(string petName)
    {
        PetParams p;
        if (_petParamsDictionary.TryGetValue(petName, out p))
        {
            // The name needs a model entry; petModel is null when only a prefab was loaded under
            // it.
            return p.petModel.gameObject;
        }
        return null;
    }

    public KPet GetPetPrefab(string petName)
    {
        PetParams p;
        if (_petParamsDictionary.TryGetValue(petName, out p))
        {
            return p.petPrefab;
        }
        return null;
    }

    public KPet SpawnPet(string petName)
    {
        PetParams p;
        if (_petParamsDictionary.TryGetValue(petName, out p))
        {
            return p.SpawnPet();
        }
        return null;
    }

    public bool DespawnPet(string petName)
    {
        PetParams p;
        if (_petParamsDictionary.TryGetValue(petName, out p))
        {
            return p.DespawnPet();
        }
        return false;
    }

    private void LoadAll()
    {
        // Prefabs load first, so models attach to existing entries; names found only among models
        // get a model-only entry.
        LoadAtPath("Prefabs/Pets");
        LoadModels("Prefabs/Models/Pets");
    }

    private void LoadAtPath(string path)
    {
        KPet[] ps = Resources.LoadAll<KPet>(path);
        foreach (KPet p in ps)
        {
            PetParams pp;
            // A prefab whose name was already seen replaces the earlier one instead of adding a
            // duplicate key.
            if (_petParamsDictionary.TryGetValue(p.petName.ToString(), out pp))
            {
                pp.petPrefab = p;
            }
            else
            {
                pp = new PetParams();
                pp.petPrefab = p;
                _petParamsDictionary.Add(p.petName.ToString(), pp);
            }
        }
    }

    private void LoadModels(string path)
    {
        KPetModel[] pm = Resources.LoadAll<KPetModel>(path);
        foreach (KPetModel m in pm)
        {
            PetParams pp;
            if (_petParamsDictionary.TryGetValue(m.petName.ToString(), out pp))
            {
                pp.petModel = m;
            }
            else
            {
                pp = new PetParams();
                pp.petModel = m;
                _petParamsDictionary.Add(m.petName.ToString(), pp);
            }
        }
    }

    /// <summary>
    /// Instance is set here, but the pet tables are filled later in Start.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        LoadAll();
    }
}
