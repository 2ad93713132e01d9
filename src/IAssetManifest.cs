/*
 * Exposes bundles, metas and configs as string-keyed dictionaries of untyped objects.
 */
using System.Collections.Generic;

public interface IAssetManifest
{
	Dictionary<string, object> Bundles { get; }

	Dictionary<string, object> Metas { get; }

	Dictionary<string, object> Configs { get; }
}
