/*
 * Holds the player's settings and high score in one struct and saves or loads it as a binary file.
 * Initialize fills the struct with defaults, Load overwrites it from SavePath field by field in a
 * fixed order, and Save writes it back in the same order. The properties read and write the struct
 * directly, so changes reach disk only on the next Save. Awake and OnDestroy set and clear the
 * static Instance.
 */
using UnityEngine;
using System.IO;

public class DataManager : Manager
{
    /// <summary>
    /// The field order in Write is the file format: Read must consume the same fields in the same
    /// order, or every value after the first mismatch is read from the wrong bytes.
    /// </summary>
    private struct DATA : ILoadTool, ISaveTool
    {
        public bool isTutorialEnabled;
        public bool isSFXPlaying;
        public bool isBGMPlaying;
        public float highScore;
        public float[] leftAnalogPos;
        public float[] rightAnalogPos;
        public float leftAnalogScale;
        public float rightAnalogScale;

        public void SetDefault()
        {
            isTutorialEnabled = true;
            isSFXPlaying = true;
            isBGMPlaying = true;
            highScore = 0;
            // Each analog position defaults to a two-element array; Read expects exactly two
            // floats per array.
            leftAnalogPos = new float[]{-999, -999};
            rightAnalogPos = new float[] { -999, -999 };
            leftAnalogScale = 1;
            rightAnalogScale = 1;
        }

        public void Write(BinaryWriter writer)
        {
            SaveTool.Write(writer, isTutorialEnabled);
            SaveTool.Write(writer, isSFXPlaying);
            SaveTool.Write(writer, isBGMPlaying);
            SaveTool.Write(writer, highScore);
            SaveTool.Write(writer, leftAnalogPos);
            SaveTool.Write(writer, rightAnalogPos);
            SaveTool.Write(writer, leftAnalogScale);
            SaveTool.Write(writer, rightAnalogScale);
        }

        public void Read(BinaryReader reader)
        {
            LoadTool.Read(reader, out isTutorialEnabled);
            LoadTool.Read(reader, out isSFXPlaying);
            LoadTool.Read(reader, out isBGMPlaying);
            LoadTool.Read(reader, out highScore);
            // The length 2 passed here must match the arrays that Write stores.
            LoadTool.Read(reader, ref leftAnalogPos, 2);
            LoadTool.Read(reader, ref rightAnalogPos, 2);
            LoadTool.Read(reader, out leftAnalogScale);
            LoadTool.Read(reader, out rightAnalogScale);
        }
    }

    private const int ENC_CONST = 100;

    private static DataManager s_dataManager;
    /// <summary>
    /// ValidateDirectoryFolder also uses this name to strip the file name off SavePath.
    /// </summary>
    private static string s_fileName = "SaveData.bin";

    private DATA m_data;
    private bool m_hasInitialized;

	public static DataManager Instance
	{
		get
		{
			return s_dataManager;
		}
	}

	private void Awake()
	{
		s_dataManager = this;
	}

	private void OnDestroy()
	{
		s_dataManager = null;
	}

	// Use this for initialization
	private void Start () 
	{

	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}

    /// <summary>
    /// Your initializing function, basically your constructor.
    /// </summary>
    public override void Initialize()
    {
        // Only sets defaults; nothing is read from disk until Load is called.
        m_data = new DATA();
        m_data.SetDefault();
        m_hasInitialized = true;
    }

    public override bool HasInitialized()
    {
        return m_hasInitialized;
    }

    public void Save()
    {
        _SaveData(SavePath);
    }

    public void Load()
    {
        _LoadData(SavePath);
    }

    private bool _SaveData(string filePath)
    {
        // ValidateDirectoryFolder returns true in both of its branches, so success is decided by
        // the try block.
        if (ValidateDirectoryFolder(filePath, s_fileName))
        {
            try
            {
                // FileMode.Create truncates an existing file or creates a new one. Any exception
                // is logged and turned into false, which Save ignores.
                using (FileStream fs = File.Open(filePath, FileMode.Create))
                {
                    using (BinaryWriter bs = new BinaryWriter(fs))
                    {
                        SaveTool.WriteStruct(bs, ref m_data);
                        bs.Close();
                    }
                    fs.Close();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
                return false;
            }
        }
        return false;
    }

    private bool _LoadData(string filePath)
    {
        if (ValidateDirectoryFolder(filePath, s_fileName))
        {
            try
            {
                // If the file is missing, File.Open throws; the exception is logged and false is
                // returned, which Load ignores.
                using (FileStream fs = File.Open(filePath, FileMode.Open))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        LoadTool.ReadStruct(br, ref m_data);
                        br.Close();
                    }
                    fs.Close();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
                return false;
            }
        }
        return false;
    }

    public bool ValidateDirectoryFolder(string filePath, string fileName)
    {
        if (!File.Exists(filePath))
        {
            // Strips the file name: "/a/SavedData/SaveData.bin" minus the 12 characters of
            // "SaveData.bin" leaves "/a/SavedData/".
            string folderDir = filePath.Remove(filePath.Length - fileName.Length);

            if (!Directory.Exists(folderDir))
            {
                Directory.CreateDirectory(folderDir);
            }
            return true;
        }

        return true;
    }

    public void ResetData()
    {
        // Resets only the in-memory copy; the file keeps its old contents until Save.
        m_data.SetDefault();
    }

    /// <summary>
    /// True when no save file exists at SavePath.
    /// </summary>
    public bool CheckIfNewGame()
    {
        if (!File.Exists(SavePath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the path where our save data is located
    /// </summary>
    public string SavePath
    {
        get
        {
            // iOS and Android use persistentDataPath; every other platform, the editor included,
            // stores the file under Application.dataPath.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return Application.persistentDataPath + "/SavedData/" + s_fileName;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.persistentDataPath + "/SavedData/" + s_fileName;
            }
            return Application.dataPath + "/SavedData/" + s_fileName;
        }
    }

    public bool IsTutorialEnabled
    {
        get
        {
            return m_data.isTutorialEnabled;
        }
        set
        {
            m_data.isTutorialEnabled = value;
        }
    }

    public bool IsSFXPlaying
    {
        get
        {
            return m_data.isSFXPlaying;
        }
        set
        {
            m_data.isSFXPlaying = value;
        }
    }

    public bool IsBGMPlaying
    {
        get
        {
            return m_data.isBGMPlaying;
        }
        set
        {
            m_data.isBGMPlaying = value;
        }
    }

    public float HighScore
    {
        get
        {
            return m_data.highScore;
        }
        set
        {
            m_data.highScore = value;
        }
    }

    /// <summary>
    /// The getter returns the stored array itself, so writing into it changes the saved data
    /// without going through the setter.
    /// </summary>
    public float[] LeftAnalogPos
    {
        get
        {
            return m_data.leftAnalogPos;
        }
        set
        {
            m_data.leftAnalogPos = value;
        }
    }

    public float[] RightAnalogPos
    {
        get
        {
            return m_data.rightAnalogPos;
        }
        set
        {
            m_data.rightAnalogPos = value;
        }
    }

    public float LeftAnalogScale
    {
        get
        {
            return m_data.leftAnalogScale;
        }
        set
        {
            m_data.leftAnalogScale = value;
        }
    }

    public float RightAnalogScale
    {
        get
        {
            return m_data.rightAnalogScale;
        }
        set
        {
            m_data.rightAnalogScale = value;
        }
    }
}
