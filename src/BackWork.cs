/*
 * Loads texture-atlas descriptions from JSON text assets in Resources when the component wakes. It
 * keeps one TextureAtlasInfo per entry of atlasJSONs, each holding named frame rectangles and the
 * sheet size. GetMetaDataFor and GetRectFor then search that list in order by the exact name used
 * for loading, and return the first match or a zero value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

internal class TextureFileInfo
{
    public string m_fileName;
    public Rect m_frame;
}

internal class TextureAtlasInfo
{
    public string m_atlasName;
    public Vector2 m_size;
    public ArrayList m_files = new ArrayList();

}

public class BackWork : MonoBehaviour
{

    public string[] atlasJSONs;

    /// <summary>
    /// Holds TextureAtlasInfo objects in atlasJSONs order and is filled only by ParseAtlasJSONs.
    /// </summary>
    private ArrayList m_atlasDatas = new ArrayList();

    // Use this for initialization
    void Awake()
    {
        ParseAtlasJSONs(); 
    }


    // Atlas parse
    public void ParseAtlasJSONs()
    {
        // Once any atlas is stored, later calls do nothing, and that includes a run that stopped
        // early on a missing asset.
        if (m_atlasDatas.Count > 0)
        {
            return;
        }
        
        for (int k = 0; k < atlasJSONs.Length; k++)
        {
            string fileContent = string.Empty;

            // Names are Resources paths without extension; a missing asset leaves textAsset null
            // and no reader, which the check below logs.
            TextAsset textAsset = (TextAsset)Resources.Load(atlasJSONs[k], typeof(TextAsset));

            System.IO.StringReader reader = textAsset == null ? null : new System.IO.StringReader(textAsset.text);

            if (reader == null)
            {
                Debug.Log("puzzles.txt not found or not readable");
                // This leaves the whole method, not just this iteration, so names after a missing
                // one are never loaded.
                return;
            }

            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                fileContent += line;
            }

            // For TextureAtlasInfo
            TextureAtlasInfo atlasInfo = new TextureAtlasInfo();
            atlasInfo.m_atlasName = atlasJSONs[k];

            // A key absent from the text reads as null through the non-generic IDictionary
            // indexer, so a file without "frames" or "meta" still adds an atlas with no files or a
            // zero size.
            IDictionary dict = (IDictionary) Json.Deserialize(fileContent);
            if (dict != null)
            {
                IList textureFileList =  (IList)dict["frames"];

                if (textureFileList != null)
                {
                    for (int i = 0; i < textureFileList.Count; i++)
                    {
                        IDictionary textureFileData = (IDictionary) textureFileList[i];

                        TextureFileInfo fileInfo = new TextureFileInfo();

                        fileInfo.m_fileName = (string) textureFileData["filename"];

                        IDictionary frameData = (IDictionary) textureFileData["frame"];
                        if (frameData != null)
                        {
                            // MiniJSON returns whole numbers as long, so these unboxing casts need
                            // integer values. For example, x 2, y 4, w 64 and h 32 give Rect(2, 4,
                            // 64, 32), kept in the JSON's own coordinates.
                            long x = (long)frameData["x"];
                            long y = (long)frameData["y"];
                            long w = (long)frameData["w"];
                            long h = (long)frameData["h"];

                            fileInfo.m_frame = new Rect(x, y, w, h);
                        }

                        // Now add this fileinfo to atlas info
                        atlasInfo.m_files.Add(fileInfo);
                    }
                }

                // meta data
                IDictionary metaData = (IDictionary) dict["meta"];
                if (metaData != null)
                {
                    IDictionary sizeData = (IDictionary) metaData["size"];
                    if (sizeData != null)
                    {
                        long w = (long) sizeData["w"];
                        long h = (long) sizeData["h"];

                        atlasInfo.m_size = new Vector2(w, h);
                    }
                }

            }

            // The atlas is added even when nothing was parsed, so a lookup by this name finds it
            // and returns its zero defaults.
            m_atlasDatas.Add(atlasInfo);

        }
    }


    // Helper functions
    public Vector2 GetMetaDataFor(string jsonFileName)
    {
        // The name must equal the atlasJSONs entry exactly, and Vector2.zero comes back both for
        // an unknown name and for an atlas without size data.
        for (int i = 0; i < m_atlasDatas.Count; i++)
        {
            TextureAtlasInfo atlasInfo = (TextureAtlasInfo) m_atlasDatas[i];
            if (atlasInfo.m_atlasName == jsonFileName)
            {
                return atlasInfo.m_size;
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Only atlases with the given name are searched, and the first frame with a matching name
    /// wins. A zero Rect means either no match or a matched entry that had no "frame" object.
    /// </summary>
    public Rect GetRectFor(string imageFileName, string jsonFileName)
    {
        for (int i = 0; i < m_atlasDatas.Count; i++)
        {
            TextureAtlasInfo atlasInfo = (TextureAtlasInfo) m_atlasDatas[i];
            if (atlasInfo.m_atlasName == jsonFileName)
            {
                for (int j = 0; j < atlasInfo.m_files.Count; j++)
                {
                    TextureFileInfo fileInfo = (TextureFileInfo)atlasInfo.m_files[j];

                    if (fileInfo.m_fileName == imageFileName)
                    {
                        return fileInfo.m_frame;
                    }
                }
            }
        }

        return new Rect(0, 0, 0, 0);
    }
}
