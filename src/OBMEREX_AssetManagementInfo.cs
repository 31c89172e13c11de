/*
 * Holds three string-keyed tables describing asset bundles (version, required bundle, tag), assets
 * and scenes (owning bundle and path), and converts them to and from a binary layout. Read and
 * Write follow the same order: for each table in turn, an Int32 count followed by that many
 * records, with strings in BinaryWriter's length-prefixed form. Any change to a field's order or
 * type must be made in both methods, or files written by one will be misread by the other.
 */
using System;
using System.IO;
using System.Collections.Generic;



public class OBMEREX_AssetManagementInfo
{
    [Serializable]
    public class BundleInfo
    {
        public int version;
        public string requiredBundleName;
        public string tag;

        public BundleInfo()
        {
        }

        public override string ToString()
        {
            return "ver=" + version + ", require=" + requiredBundleName + ", tag=" + tag;
        }
    }

    [Serializable]
    public class AssetInfo
    {
        public string bundleName;
        public string path;

        public AssetInfo()
        {
        }

        public override string ToString()
        {
            return "bundleName=" + bundleName + ", path=" + path;
        }
    }

    [Serializable]
    public class SceneInfo
    {
        public string bundleName;
        public string path;

        public SceneInfo()
        {
        }

        public override string ToString()
        {
            return "bundleName=" + bundleName + ", path=" + path;
        }
    }

    public Dictionary<string, BundleInfo> bundleTable;
    public Dictionary<string, AssetInfo> assetTable;
    public Dictionary<string, SceneInfo> sceneTable;

    public OBMEREX_AssetManagementInfo()
    {
        bundleTable = new Dictionary<string, BundleInfo>();
        assetTable = new Dictionary<string, AssetInfo>();
        sceneTable = new Dictionary<string, SceneInfo>();
    }

    public void Read( byte[] a_bytes )
    {
        using( var reader = new BinaryReader( new MemoryStream( a_bytes ) ) )
        {
            // bundle
            {
                // Read adds to the existing tables without clearing them, so reading twice, or
                // reading a key that already exists, throws from Dictionary.Add. Truncated data
                // throws at the first read past the end.
                var count = reader.ReadInt32();
                for( var i = 0; i < count; ++i )
                {
                    string key = reader.ReadString();
                    OBMEREX_AssetManagementInfo.BundleInfo value = new OBMEREX_AssetManagementInfo.BundleInfo();
                    // The fields are read in the same order that Write writes them: version,
                    // required bundle name, then tag.
                    value.version = reader.ReadInt32();
                    value.requiredBundleName = reader.ReadString();
                    value.tag = reader.ReadString();
                    bundleTable.Add( key, value );
                }
            }
            // asset
            {
                var count = reader.ReadInt32();
                for( var i = 0; i < count; ++i )
                {
                    string key = reader.ReadString();
                    OBMEREX_AssetManagementInfo.AssetInfo value = new OBMEREX_AssetManagementInfo.AssetInfo();
                    value.bundleName = reader.ReadString();
                    value.path = reader.ReadString();
                    assetTable.Add( key, value );
                }
            }
            // scene
            {
                var count = reader.ReadInt32();
                for( var i = 0; i < count; ++i )
                {
                    string key = reader.ReadString();
                    OBMEREX_AssetManagementInfo.SceneInfo value = new OBMEREX_AssetManagementInfo.SceneInfo();
                    value.bundleName = reader.ReadString();
                    value.path = reader.ReadString();
                    sceneTable.Add( key, value );
                }
            }
        }
    }

    public void Write( string a_path )
    {
        // File.OpenWrite opens an existing file without truncating it and writes from its start.
        using( var writer = new BinaryWriter( File.OpenWrite( a_path ) ) )
        {
            writer.Write( bundleTable.Count );
            foreach( var it in bundleTable )
            {
                writer.Write( it.Key );
                writer.Write( it.Value.version );
                // BinaryWriter.Write(string) throws on null, so a missing required bundle is
                // stored as an empty string and is read back as empty, not null. The other string
                // fields have no such guard and must be non-null.
                string str = it.Value.requiredBundleName ?? string.Empty;
                writer.Write( str );
                writer.Write( it.Value.tag );
            }
            writer.Write( assetTable.Count );
            foreach( var it in assetTable )
            {
                writer.Write( it.Key );
                writer.Write( it.Value.bundleName );
                writer.Write( it.Value.path );
            }
            writer.Write( sceneTable.Count );
            foreach( var it in sceneTable )
            {
                writer.Write( it.Key );
                writer.Write( it.Value.bundleName );
                writer.Write( it.Value.path );
            }
        }
    }

    public override string ToString()
    {
        string s = string.Empty;
        foreach( var it in bundleTable )
        {
            // Bundle lines separate the key with a space, while asset and scene lines use " ; ";
            // the order within each table is the dictionary's enumeration order.
            s += it.Key + " " + it.Value.ToString() + "\n";
        }
        foreach( var it in assetTable )
        {
            s += it.Key + " ; " + it.Value.ToString() + "\n";
        }
        foreach( var it in sceneTable )
        {
            s += it.Key + " ; " + it.Value.ToString() + "\n";
        }
        return s;
    }
}
