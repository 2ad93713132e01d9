/*
 * Loads a config of type T from a version URL and a URL template, polling at an interval and
 * parsing with an IDeserializer. The result goes to onConfigReady.
 */
using System;

namespace DorveRo.LiteConfig
{
    public interface ILiteConfig
    {
        int Version { get; }

        void LoadConfig<T>(string versionUrl,
            string configUrlTemplate,
            TimeSpan pollInterval,
            IDeserializer jsonParser,
            Action<T> onConfigReady);
    }
}
