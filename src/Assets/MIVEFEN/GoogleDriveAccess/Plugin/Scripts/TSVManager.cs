using System.IO;
using UnityEngine;
using MIVEFEN.GoogleDriveAccess.Internal;

namespace MIVEFEN.GoogleDriveAccess
{
    // Reads the spreadsheet tables that ship in Resources as TSV text (the same files and layout InGameTSVManager reads).
    public class TSVManager : MonoSingleton<TSVManager>
    {
        public TSVData LoadTSV(string name)
        {
            TextAsset asset = Resources.Load(Path.GetFileNameWithoutExtension(name)) as TextAsset;
            if (asset == null)
            {
                throw new FileNotFoundException("TSV table \"" + name + "\" is not in Resources");
            }
            return TSVData.Parse(asset.text);
        }
    }
}
