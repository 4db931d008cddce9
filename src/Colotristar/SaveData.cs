/*
 * Keeps per-puzzle best scores and best completion times in a static DataContainer and stores it
 * as XML in a storage container. Save deletes any earlier file and then writes Data. Load resets
 * Data to an empty container and then replaces it with the deserialized file if one exists. Both
 * do nothing when SaveDataDevice.Device is null and swallow exceptions, with Load falling back to
 * an empty container. Callers update records through NotifyScore and read them through GetRecord
 * and GetRecordTime.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Storage;


namespace Colotristar
{
    public class SaveData
    {
        public static DataContainer Data = new DataContainer();

        [Serializable]
        public class DataContainer
        {
            public int LastPuzzle;
            /// <summary>
            /// With 1000 slots, puzzle ids must be 0 to 999; any other id throws
            /// IndexOutOfRangeException in every accessor.
            /// </summary>
            public int[] PuzzleRecord = new int[1000];
            public int[] PuzzleRecordTime = new int[1000];
            public int LastDualTimeLimit = 600;

            public void NotifyScore(int puzzle, int score, int timeElapsed)
            {
                // Only a higher score replaces the stored record.
                PuzzleRecord[puzzle] = Math.Max(score, PuzzleRecord[puzzle]);

                if (score == 81)
                {

                    // A stored time of 0 means no time has been recorded yet, so the first score
                    // of 81 stores its time as is. Later ones keep the smaller time, so 300
                    // followed by 240 leaves 240.
                    if (PuzzleRecordTime[puzzle] == 0)
                        PuzzleRecordTime[puzzle] = timeElapsed;
                    else
                        PuzzleRecordTime[puzzle] = Math.Min(timeElapsed, PuzzleRecordTime[puzzle]);
                }
            }

            public int GetRecord(int puzzle)
            {
                return PuzzleRecord[puzzle];
            }

            public int GetRecordTime(int puzzle)
            {
                return PuzzleRecordTime[puzzle];
            }
        }

        const string StorageName = "ColotristarRecords";

        public static void Save()
        {
            try
            {
                if (SaveDataDevice.Device != null)
                {
                    using (StorageContainer container = SaveDataDevice.Device.OpenContainer(StorageName))
                    {
                        string filename = Path.Combine(container.Path, "ColotristarRecords.xml");

                        try
                        {
                            // The old file is deleted first because File.OpenWrite does not
                            // truncate an existing file, so shorter XML would otherwise leave
                            // stale bytes at the end.
                            if (File.Exists(filename)) File.Delete(filename);
                        }
                        catch
                        {
                        }

                        // XML serialization
                        using FileStream stream = File.OpenWrite(filename);
                        XmlSerializer serializer = new XmlSerializer(typeof(DataContainer));
                        serializer.Serialize(stream, Data);
                    }
                }
            }

            catch (Exception exc)
            {
            }
        }

        public static void Load()
        {
            try
            {
                // Data is reset before the device check, so with no device or no file the records
                // start empty.
                Data = new DataContainer();

                if (SaveDataDevice.Device != null)
                {
                    using (StorageContainer container = SaveDataDevice.Device.OpenContainer(StorageName))
                    {
                        string filename = Path.Combine(container.Path, "ColotristarRecords.xml");

                        if (!File.Exists(filename)) return;

                        using FileStream stream = File.OpenRead(filename);
                        XmlSerializer serializer = new XmlSerializer(typeof(DataContainer));
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // The reader rejects DTDs and resolves no external resources while parsing
                        // the file.
                        settings.ProhibitDtd = true;
                        settings.XmlResolver = null;
                        using XmlReader reader = XmlReader.Create(stream, settings);
                        Data = serializer.Deserialize(reader) as DataContainer;
                    }
                }
            }
            catch (Exception exc)
            {
                Data = new DataContainer();
            }
        }
    }
}
