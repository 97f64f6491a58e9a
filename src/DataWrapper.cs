/*
 * Keeps one persistent instance that moves game state between three ScriptableObject containers
 * and a JSON file under persistentDataPath. The first instance to wake loads the file. On pause
 * and on quit it copies the equipped indices from SpriteChanger, builds a SaveData snapshot and
 * writes it. A write stamps a SHA-256 hex hash over the pretty-printed JSON plus a fixed string,
 * and a load applies the data only when a recomputed hash matches. RestoreToDefaults writes a
 * snapshot of the default containers and reloads it into the main ones.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

public class SaveData
{
    public string version;

    public int money;

    public bool doubleMoney;

    public bool[] santas;

    public bool[] sledges;

    public bool[] sets;

    public int[] upgrades;

    public int lastSantaIndex;

    public int lastSledgeIndex;

    public int lastSetIndex;

    public bool setEquipped;

    public StatKeyValueFloat[] stats;

    public StoryLevel[] levels;

    public string hash;
}

public class DataWrapper : MonoBehaviour
{
    //Singleton instance
    public static DataWrapper Instance;

    [Header("Main containers")]
    public DataContainer DataContainer;
    public StatContainer StatContainer;
    public StoryContainer StoryContainer;

    [Header("Default containers")]
    public DataContainer defaultData;

    public StatContainer defaultStat;
    public StoryContainer defaultStory;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if(Instance == null)
        {
            Instance = this;
            LoadFromFile();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void RestoreToDefaults()
    {
        // Builds a snapshot from the default containers with the same layout as GenerateSaveData,
        // so the defaults go through the normal hashed save and load path.
        SaveData newSave = new SaveData();

        newSave.version = "0.8";
        newSave.lastSantaIndex = defaultData.lastSantaIndex;
        newSave.lastSledgeIndex = defaultData.lastSledgeIndex;
        newSave.lastSetIndex = defaultData.lastSetIndex;
        newSave.setEquipped = defaultData.setEquipped;
        newSave.money = defaultData.GetMoney();
        newSave.doubleMoney = defaultData.doubleMoney;
        newSave.santas = new bool[defaultData.santas.Count()];
        for(int i = 0; i < newSave.santas.Length; ++i)
        {
            newSave.santas[i] = defaultData.santas.products[i].isBought;
        }
        newSave.sledges = new bool[defaultData.sledges.Count()];
        for(int i = 0; i < newSave.sledges.Length; ++i)
        {
            newSave.sledges[i] = defaultData.sledges.products[i].isBought;
        }
        newSave.sets = new bool[defaultData.sets.Count()];
        for(int i = 0; i < newSave.sets.Length; ++i)
        {
            newSave.sets[i] = defaultData.sets.products[i].isBought;
        }
        newSave.upgrades = new int[defaultData.upgradeInfo.Count()];
        for(int i = 0; i < newSave.upgrades.Length; ++i)
        {
            newSave.upgrades[i] = defaultData.upgradeInfo.upgrades[i].currentLevel;
        }
        //Stats
        newSave.stats = new StatKeyValueFloat[defaultStat.statInfo.stats.Count];
        for(int i = 0; i < newSave.stats.Length; ++i)
        {
            newSave.stats[i] = new StatKeyValueFloat();
            newSave.stats[i].key = defaultStat.statInfo.stats[i].key;
            newSave.stats[i].value = defaultStat.statInfo.stats[i].value;
        }
        //Levels
        newSave.levels = new StoryLevel[defaultStory.storyModeInfo.info.Count];
        for(int i = 0; i < newSave.levels.Length; ++i)
        {
            newSave.levels[i] = new StoryLevel();
            newSave.levels[i].name = defaultStory.storyModeInfo.info[i].name;
            newSave.levels[i].lastScore = defaultStory.storyModeInfo.info[i].lastScore;
            newSave.levels[i].bestScore = defaultStory.storyModeInfo.info[i].bestScore;
            newSave.levels[i].unlock = defaultStory.storyModeInfo.info[i].unlock;
            newSave.levels[i].endLevelCondition = defaultStory.storyModeInfo.info[i].endLevelCondition;
        }

        // Saving and then reloading puts the defaults into the main containers through
        // LoadFromSave, because the new snapshot carries a freshly computed hash that passes the
        // check.
        SaveToFile(newSave);
        LoadFromFile();
        // The sprite changer keeps its own copy of the equipped indices, and EquipData copies them
        // back on the next pause or quit; updating it here keeps the old selection from being
        // saved over the reset.
        if(SpriteChanger.instance != null)
        {
            SpriteChanger.instance.lastSantaIndex = DataContainer.lastSantaIndex;
            SpriteChanger.instance.lastSledgeIndex = DataContainer.lastSledgeIndex;
            SpriteChanger.instance.lastSetIndex = DataContainer.lastSetIndex;
            SpriteChanger.instance.setEquipped = DataContainer.setEquipped;
        }
        // Clears every PlayerPrefs key of the application as part of the reset.
        PlayerPrefs.DeleteAll();
    }

    public SaveData GenerateSaveData()
    {
        SaveData newSave = new SaveData();

        // The version string is written, but LoadFromSave never reads it.
        newSave.version = "0.8";
        newSave.lastSantaIndex = DataContainer.lastSantaIndex;
        newSave.lastSledgeIndex = DataContainer.lastSledgeIndex;
        newSave.lastSetIndex = DataContainer.lastSetIndex;
        newSave.setEquipped = DataContainer.setEquipped;
        newSave.money = DataContainer.GetMoney();
        newSave.doubleMoney = DataContainer.doubleMoney;
        newSave.santas = new bool[DataContainer.santas.Count()];
        for(int i = 0; i < newSave.santas.Length; ++i)
        {
            newSave.santas[i] = DataContainer.santas.products[i].isBought;
        }
        newSave.sledges = new bool[DataContainer.sledges.Count()];
        for(int i = 0; i < newSave.sledges.Length; ++i)
        {
            newSave.sledges[i] = DataContainer.sledges.products[i].isBought;
        }
        newSave.sets = new bool[DataContainer.sets.Count()];
        for(int i = 0; i < newSave.sets.Length; ++i)
        {
            newSave.sets[i] = DataContainer.sets.products[i].isBought;
        }
        newSave.upgrades = new int[DataContainer.upgradeInfo.Count()];
        for(int i = 0; i < newSave.upgrades.Length; ++i)
        {
            newSave.upgrades[i] = DataContainer.upgradeInfo.upgrades[i].currentLevel;
        }
        //Stats
        newSave.stats = new StatKeyValueFloat[StatContainer.statInfo.stats.Count];
        for(int i = 0; i < newSave.stats.Length; ++i)
        {
            newSave.stats[i] = new StatKeyValueFloat();
            newSave.stats[i].key = StatContainer.statInfo.stats[i].key;
            newSave.stats[i].value = StatContainer.statInfo.stats[i].value;
        }
        //Levels
        newSave.levels = new StoryLevel[StoryContainer.storyModeInfo.info.Count];
        for(int i = 0; i < newSave.levels.Length; ++i)
        {
            newSave.levels[i] = new StoryLevel();
            newSave.levels[i].name = StoryContainer.storyModeInfo.info[i].name;
            newSave.levels[i].lastScore = StoryContainer.storyModeInfo.info[i].lastScore;
            newSave.levels[i].bestScore = StoryContainer.storyModeInfo.info[i].bestScore;
            newSave.levels[i].unlock = StoryContainer.storyModeInfo.info[i].unlock;
            newSave.levels[i].endLevelCondition = StoryContainer.storyModeInfo.info[i].endLevelCondition;
        }
        return newSave;
    }

    public void SaveToFile(SaveData save)
    {
        // The hash field is emptied before serializing so its old value can't feed into the new
        // hash; isSaveValid empties it the same way before it recomputes.
        save.hash = string.Empty;

        // The hash covers the pretty-printed JSON while the file holds the compact form;
        // verification still matches because isSaveValid serializes the loaded object with pretty
        // printing again.
        string saveInJson = JsonUtility.ToJson(save, true);

        SHA256 sha = new SHA256Managed();

        //Salt
        string randomStr = "SAVE_HASH_SALT_PLACEHOLDER";
        // The same fixed string is appended here and in isSaveValid; the two must stay identical,
        // or every existing save fails the check.
        saveInJson += randomStr;

        string hashedString = string.Empty;
        // SHA-256 gives 32 bytes, each written as two lowercase hex digits, so the stored hash is
        // 64 characters long.
        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(saveInJson), 0, Encoding.UTF8.GetByteCount(saveInJson));
        foreach(var b in hash)
        {
            hashedString += b.ToString("x2");
        }
        save.hash = hashedString;

        string destination = System.IO.Path.Combine(Application.persistentDataPath, "save.ccd");
        Debug.Log(destination);
        System.IO.File.WriteAllText(destination, JsonUtility.ToJson(save));
    }

    public bool isSaveValid(SaveData save)
    {
        // Works on the passed object itself, so its hash field is empty on return whatever the
        // result.
        string receivedHash = save.hash;
        save.hash = string.Empty;

        string saveInJson = JsonUtility.ToJson(save, true);

        SHA256 sha = new SHA256Managed();

        //Salt
        string randomStr = "SAVE_HASH_SALT_PLACEHOLDER";
        saveInJson += randomStr;

        string hashedString = string.Empty;
        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(saveInJson), 0, Encoding.UTF8.GetByteCount(saveInJson));
        foreach(var b in hash)
        {
            hashedString += b.ToString("x2");
        }
        // Any change to the saved JSON gives a different hash here, so an edited field makes the
        // check return false.
        if(hashedString == receivedHash)
        {
            return true;
        }
        return false;
    }

    public void LoadFromSave(SaveData save)
    {
        // An invalid save is ignored silently, and the containers keep their current values.
        if(isSaveValid(save))
        {
            DataContainer.SetMoney(save.money);

            DataContainer.doubleMoney = save.doubleMoney;

            DataContainer.lastSantaIndex = save.lastSantaIndex;
            DataContainer.lastSetIndex = save.lastSetIndex;
            DataContainer.lastSledgeIndex = save.lastSledgeIndex;
            DataContainer.setEquipped = save.setEquipped;

            // Each loop runs over the length of the saved array and writes into the container list
            // at the same index, so each container list must hold at least as many entries as the
            // save.
            for(int i = 0; i < save.santas.Length; ++i)
            {
                DataContainer.santas.products[i].isBought = save.santas[i];
            }
            for(int i = 0; i < save.sledges.Length; ++i)
            {
                DataContainer.sledges.products[i].isBought = save.sledges[i];
            }
            for(int i = 0; i < save.sets.Length; ++i)
            {
                DataContainer.sets.products[i].isBought = save.sets[i];
            }
            for(int i = 0; i < save.upgrades.Length; ++i)
            {
                DataContainer.upgradeInfo.upgrades[i].currentLevel = save.upgrades[i];
            }
            for(int i = 0; i < save.stats.Length; ++i)
            {
                StatContainer.statInfo.stats[i].key = save.stats[i].key;
                StatContainer.statInfo.stats[i].value = save.stats[i].value;
            }
            for(int i = 0; i < save.levels.Length; ++i)
            {
                StoryContainer.storyModeInfo.info[i].name = save.levels[i].name;
                StoryContainer.storyModeInfo.info[i].lastScore = save.levels[i].lastScore;
                StoryContainer.storyModeInfo.info[i].bestScore = save.levels[i].bestScore;
                StoryContainer.storyModeInfo.info[i].unlock = save.levels[i].unlock;
                StoryContainer.storyModeInfo.info[i].endLevelCondition = save.levels[i].endLevelCondition;
            }
        }
    }

    public void LoadFromFile()
    {
        string destination = System.IO.Path.Combine(Application.persistentDataPath, "save.ccd");
        // With no file yet, nothing is loaded and the containers keep the values stored in the
        // assets.
        if(System.IO.File.Exists(destination))
        {
            string savedData = System.IO.File.ReadAllText(destination);
            SaveData save = JsonUtility.FromJson<SaveData>(savedData);
            LoadFromSave(save);
        }
    }

    private void EquipData()
    {
        // The equipped indices come from the sprite changer only when it exists and its
        // beforeStart flag is false; otherwise the container keeps its own values.
        if(SpriteChanger.instance != null && !SpriteChanger.instance.beforeStart)
        {
            DataContainer.lastSantaIndex = SpriteChanger.instance.lastSantaIndex;
            DataContainer.lastSledgeIndex = SpriteChanger.instance.lastSledgeIndex;
            DataContainer.lastSetIndex = SpriteChanger.instance.lastSetIndex;
            DataContainer.setEquipped = SpriteChanger.instance.setEquipped;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Runs on both pausing and resuming because the pause flag isn't checked; EquipData runs
        // first so the snapshot holds the current equipment.
        EquipData();
        SaveData data = GenerateSaveData();
        SaveToFile(data);
    }

    void OnApplicationQuit()
    {
        EquipData();
        SaveData data = GenerateSaveData();
        SaveToFile(data);
    }
}
