/*
 * Data model of a CDN asset manifest: metadata, plus bundle and config entries keyed by string,
 * each holding a route, a file name and a CRC string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AssetManifest
{
    public class MetaData
    {
        public string _Date { get; set; }

        public string _Hash { get; set; }
    }

    public class Bundle
    {
        public string Route { get; set; }

        public string File { get; set; }

        public string Crc { get; set; }

        public string Type { get; set; }
    }

    public class Config
    {
        public string Route { get; set; }

        public string File { get; set; }

        public string Crc { get; set; }
    }

    public MetaData Meta { get;set; }
    public Dictionary <string, Bundle> Bundles { get; set; }
    /// <summary>
    /// RemoteLoadManager.StartDownload looks entries up here by asset id and appends Route, then
    /// File, to its root URL.
    /// </summary>
    public Dictionary <string, Config> Configs { get;set; }
}
