/*
 * Keeps the list of saved users and the current user, and stores each user as its own XML file.
 * Init must run first: it installs no-op handlers and loads the ID counter and every user file.
 * Creating, deleting and scoring users write through SaveData. Hand or character changes raise
 * OnHandChanged or OnCharChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using V_Lib;

public class UserController : LocalMonoBehaviour
{
    private bool _temporarilyUseRightHand = true;

    private UserIdControll _userIdControll;
    public HandUpdate OnHandChanged;
    public CharUpdate OnCharChanged;

    public static string SaveDataUserPath => GameController.VersaoTablet ? Application.persistentDataPath + "/Save/" : GameController.DataPath + "Save/";

    /// <summary>
    /// The ID counter file sits one folder above the user files, so the *.xml scan in Init never
    /// reads it as a user.
    /// </summary>
    public static string SaveDataUserIDPath => GameController.VersaoTablet ? Application.persistentDataPath + "/" : GameController.DataPath + "/";

    public static UserData Current { get; private set; }

    public GameData mainGame => Current.Games[GameController.CurrentMiniGameId];

    /// <summary>
    /// Never-deleted users keep the default DeletedOn, which is earlier than CreatedOn. Delete
    /// stamps the current time, later than creation, so deleted files reloaded by Init are filtered
    /// out here.
    /// </summary>
    public List<UserData> AllUsersActive => _AllUsers.Where(x => x.DeletedOn < x.CreatedOn).ToList();

    private List<UserData> _AllUsers { get; set; }

    public bool UsingRightHand => Current == null ? _temporarilyUseRightHand : Current.useRightHand;

    public void Init()
    {
        // No-op handlers let the events be invoked without checking for subscribers.
        OnHandChanged = Empty;
        OnCharChanged = Empty;

        _userIdControll = UserIdControll.Load();
        _AllUsers = new List<UserData>();

        if (Directory.Exists(SaveDataUserPath))
        {
            string[] files = Directory.GetFiles(SaveDataUserPath, "*.xml");
            for (int i = 0; i < files.Length; i++)
            {
                string retorno = V_Lib.XmlHelper.LoadXML(files[i]);

                // Unreadable or non-deserializable files are skipped silently.
                if (string.IsNullOrEmpty(retorno)) continue;

                UserData userData = retorno.XmlDeserialize<UserData>();

                if (userData == null) continue;

                _AllUsers.Add(userData);
            }
        }
    }

    public bool SetCurrent(int id)
    {
        // A negative id clears the current user without raising events. An unknown id returns
        // false and leaves the current user unchanged.
        if (id < 0)
        {
            Current = null;
            return true;
        }

        UserData user = _AllUsers.FirstOrDefault(x => x.UserID == id);
        if (user != null)
        {
            Current = user;
            OnHandChanged();
            OnCharChanged();
            return true;
        }

        return false;
    }

    public void SetHand(bool useRightHand)
    {
        // Without a current user, the choice is kept temporarily and becomes the hand of the next
        // created user.
        if (Current != null) Current.useRightHand = useRightHand;
        else _temporarilyUseRightHand = useRightHand;

        OnHandChanged();
    }

    public void SetCharToUse(bool useMaleChar)
    {
        if (Current != null)
        {
            Current.useMaleChar = useMaleChar;
            OnCharChanged();
        }
    }

    public void CreateNew(UserData userData)
    {
        // The counter's current value becomes the ID; the counter is incremented only after a
        // successful save.
        userData.UserID = _userIdControll.LastID;
        userData.CreatedOn = DateTime.Now;
        userData.Games = new List<GameData>();
        userData.Plataform = Application.platform;
        userData.useRightHand = _temporarilyUseRightHand;

        // Six game slots with IDs 0–5 and names G1–G6, matching mainGame's index by minigame id.
        for (int i = 0; i < 6; i++)
        {
            userData.Games.Add(new GameData(i, "G" + (i + 1)));
        }

        XmlReturn retorno = SaveData(userData);

        if (retorno.error)
            Debug.LogError(retorno.Message);
        else
            _userIdControll.AddSave();

        _AllUsers.Add(userData);
    }

    public void Delete(UserData userData)
    {
        _AllUsers.Remove(userData);
        userData.DeletedOn = DateTime.Now;
        SaveData(userData);
    }

    public XmlReturn SaveData(UserData userData)
    {
        // One file per user, named by zero-padded ID (for example, 7 gives 007_UserData.xml); each
        // save rewrites it.
        return V_Lib.XmlHelper.CreateXML(SaveDataUserPath, userData.UserID.ToString("000") + "_UserData.xml", userData.XmlSerialize());
    }

    public void NewScore(PerformanceData data)
    {
        // Requires a current user; the whole user file is rewritten with the new performance.
        mainGame.Performances.Add(data);
        XmlReturn retorno = SaveData(Current);
        if (retorno.error)
            Debug.LogError(retorno.Message);
    }

    private void Empty() { }

    public delegate void CharUpdate();

    public delegate void HandUpdate();

    public class UserIdControll
    {
        private const string FileName = "_UserIdControll.xml";

        /// <summary>
        /// The serializer also constructs through here when reading the file back, so the first
        /// save is made by Load.
        /// </summary>
        public UserIdControll()
        {
            CreatedOn = DateTime.Now;
        }

        public int LastID { get; set; }

        public DateTime CreatedOn { get; set; }
        public DateTime EditedOn { get; set; }

        public void AddSave()
        {
            LastID++;
            Save();
        }

        private void Save()
        {
            EditedOn = DateTime.Now;
            V_Lib.XmlHelper.CreateXML(SaveDataUserIDPath, FileName, this.XmlSerialize());
        }

        /// <summary>
        /// Returns the saved counter when the file loads and deserializes. Otherwise a fresh
        /// counter starting at 0 is created and written immediately.
        /// </summary>
        public static UserIdControll Load()
        {
            if (File.Exists(SaveDataUserIDPath + FileName))
            {
                string retorno = V_Lib.XmlHelper.LoadXML(SaveDataUserIDPath + FileName);
                if (!string.IsNullOrEmpty(retorno))
                {
                    UserIdControll userIdControl = retorno.XmlDeserialize<UserIdControll>();
                    if (userIdControl != null)
                        return userIdControl;
                }
            }
            UserIdControll created = new UserIdControll();
            created.Save();
            return created;
        }
    }
}
