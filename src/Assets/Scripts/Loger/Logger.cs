/*
 * Writes a per-day race log file and stays alive across scene loads. StartRace stamps the start
 * time. Each Log call prepends a header and appends to a file under persistentDataPath named by
 * today's date in yyyy-MM-dd form.
 */
using System;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LoggerGame
{
    public class Logger : MonoBehaviour
    {
        private static Logger s_Instance;

        private int _RaceID;
        private DateTime _RaceStart;

        private string filePath;

        public static Logger Instance => s_Instance;

        public TimeSpan RaceDuration
        {
            get
            {
                // Before StartRace has run, the start is MinValue, so the duration reads zero.
                if (_RaceStart == DateTime.MinValue)
                    return new TimeSpan();
                return DateTime.Now - _RaceStart;
            }
        }


        private void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = this;
            }
            DontDestroyOnLoad(gameObject);
        }

        public void StartRace()
        {
            _RaceStart = DateTime.Now;
        }

        public void Log(string text)
        {
            if (Instance == null)
                return;

            filePath = Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            // The ID is raised on every Log call, not once per race, and the start time is printed
            // in the long time pattern.
            text = string.Format("Race ID {0} [{1}] [{2}]\n", ++_RaceID, Global.playModeType.ToString(), _RaceStart.ToString("T")) + text;

            if (File.Exists(filePath))
            {
                File.AppendAllText(filePath, text);
            }
            else
            {
                File.WriteAllText(filePath, text);
            }
        }
    }
}
