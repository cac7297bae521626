using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace snout
{
    /// <summary>
    /// Saved games on the storage device: one file a slot (A, B, C) holding the whole board,
    /// and one info file with each slot's difficulty label and play time for the load and save
    /// screen. device must have been chosen before any read or write.
    /// </summary>
    public class Saves
    {
        public const string INFO_FILE = "info.xml";

        public struct SaveGameData
        {
            public int boardWidth;
            public int boardHeight;
            public float iconWidth;
            public float iconHeight;
            public int tileWidth;
            public int tileHeight;
            public Tile[] tiles;
            public Piece[] pieces;
            public int difficulty;
            public int numMoves;
            public float playTime;
            public bool isWinner;
            public int numCheats;
        }

        /// <summary>
        /// Labels of the three slots; empty strings for a slot never saved.
        /// </summary>
        public class GameInfo
        {
            public string aDiff = "";
            public string aTime = "";
            public string bDiff = "";
            public string bTime = "";
            public string cDiff = "";
            public string cTime = "";

            public GameInfo Copy()
            {
                return (GameInfo)MemberwiseClone();
            }
        }

        /// <summary>
        /// The last game read by doLoad; boardHeight is -1 when the slot held none.
        /// </summary>
        public SaveGameData sg;
        public GameInfo gi = new GameInfo();

        public IAsyncResult result;
        public StorageDevice device;

        private bool isTrial;

        public void setTrial(bool trial)
        {
            isTrial = trial;
        }

        public bool getTrial()
        {
            return isTrial;
        }

        private string getPath(string file)
        {
            StorageContainer container = device.OpenContainer(Weldevik.Game1.TITLE);
            return Path.Combine(container.Path, file);
        }

        private static string slotFile(string slot)
        {
            return "game" + slot + ".xml";
        }

        /// <summary>
        /// Writes the board to the slot's file and the slot labels to the info file.
        /// </summary>
        public void doSave(PlayerIndex playerIndex, SaveGameData data, string slot)
        {
            write(getPath(slotFile(slot)), data);
            write(getPath(INFO_FILE), gi);
        }

        public void doLoad(PlayerIndex playerIndex, string slot)
        {
            string file = getPath(slotFile(slot));

            if (File.Exists(file))
                sg = read<SaveGameData>(file);
            else
                sg.boardHeight = -1;
        }

        /// <summary>
        /// Reads the slot labels; with no info file yet the labels stay as they are.
        /// </summary>
        public void loadInfo()
        {
            string file = getPath(INFO_FILE);

            if (File.Exists(file))
                gi = read<GameInfo>(file);
        }

        /// <summary>
        /// Writes beside the file first, so a write that fails leaves the earlier file whole.
        /// </summary>
        private static void write<T>(string file, T data)
        {
            using (FileStream stream = File.Create(file + ".tmp"))
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            File.Move(file + ".tmp", file, true);
        }

        private static T read<T>(string file)
        {
            using (FileStream stream = File.OpenRead(file))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
