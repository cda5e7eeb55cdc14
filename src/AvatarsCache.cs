/*
 * Keeps avatar textures in memory, keyed by texture name (the user id), and saves each one as a
 * PNG under Application.persistentDataPath. GetAvatar looks in the list first, then on disk, and a
 * texture loaded from disk goes back through AddAvatar, so later lookups find it in memory.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AvatarsCache : MonoBehaviour
{
    private static AvatarsCache _Instance;

    [SerializeField]
    private List<Texture2D> _Avatars;

    private void Awake()
    {
        // The first instance to wake becomes the shared one; later instances do not replace it.
        if(_Instance==null)
        {
            _Instance = this;
        }
    }

    public void AddAvatar(Texture2D tex)
    {
        if(tex==null)
        {
            return;
        }
        // A name already in the list is skipped, so the same avatar is not stored or written
        // twice.
        if(_Avatars.Find(a=>a.name==tex.name)==null)
        {
            _Avatars.Add(tex);
            var texBytes = tex.EncodeToPNG();
            // Write errors are swallowed; the texture stays cached in memory for this session even
            // when the file is not saved.
            try
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + tex.name, texBytes);
            }
            catch (System.Exception)
            {

            }
        }
    }

    public Texture2D GetAvatar(string userId)
    {
        Texture2D tex = _Avatars.FirstOrDefault(a => a.name == userId);
        // Returns null when the id is neither in memory nor on disk.
        if (tex == null)
            tex = GetAvatarFromFile(userId);
        return tex;
    }

    private Texture2D GetAvatarFromFile(string texName)
    {
        string filePath = Application.persistentDataPath + "/" + texName;
        if(!File.Exists(filePath))
        {
            return null;
        }
        // LoadImage resizes this 1x1 texture to the image's real size.
        Texture2D tex = new Texture2D(1, 1);
        byte[] fileData = File.ReadAllBytes(filePath);
        tex.LoadImage(fileData);
        tex.name = texName;
        // Adds the texture to the list; this also writes the same file back to disk.
        AddAvatar(tex);
        return tex;
    }

    public static AvatarsCache Instance
    {
        get
        {
            return _Instance;
        }
    }
}
