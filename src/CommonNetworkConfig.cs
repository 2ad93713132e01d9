/*
 * Switches between server environments. A subclass supplies the endpoint strings and
 * ConfigureEndPoint, and every query below reruns ConfigureEndPoint before reading the using flags
 * or baseUrl. GetEnvironment and GetAppName turn those flags into a label, and GetBaseUrl turns
 * baseUrl into a Uri for requests.
 */
using UnityEngine;
using DorveRo.LiteConfig;
using System.Security.Cryptography;


public abstract class CommonNetworkConfig
{
	protected abstract string PRODUCTION_ENDPOINT { get; }
	protected abstract string STAGE_ENDPOINT { get; }
	protected abstract string QA_ENDPOINT { get; }
	protected abstract string TRUNK_ENDPOINT { get; }
	protected abstract string DEV1_ENDPOINT { get; }
	protected abstract string DEV2_ENDPOINT { get; }
	protected abstract string DEV3_ENDPOINT { get; }
	protected abstract string DEV4_ENDPOINT { get; }
	protected abstract string DEV5_ENDPOINT { get; }
	protected abstract string LOCAL_ENDPOINT { get; }
	protected abstract string HOTFIX_ENDPOINT { get; }

	/// <summary>
	/// Runs again on every Is query and in GetBaseUrl, so the flags and baseUrl are refreshed right
	/// before each read.
	/// </summary>
	protected abstract void ConfigureEndPoint();

	protected CommonNetworkConfig() 
	{
	}

	protected bool usingProduction { get; set; }
	protected bool usingStage { get; set; }
	protected bool usingQA { get; set; }
	protected bool usingTrunk { get; set; }
	protected bool usingDev1 { get; set; }
	protected bool usingDev2 { get; set; }
	protected bool usingDev3 { get; set; }
	protected bool usingDev4 { get; set; }
	protected bool usingDev5 { get; set; }
	protected bool usingLocal { get; set; }
	protected bool usingHotfix { get; set; }
	protected string baseUrl { get; set; }

	public bool IsProd()
	{
		ConfigureEndPoint();
		return usingProduction;
	}

	public bool IsStage()
	{
		ConfigureEndPoint();
		return usingStage;
	}

	public bool IsQA()
	{
		ConfigureEndPoint();
		return usingQA;
	}

	public bool IsTrunk()
	{
		ConfigureEndPoint();
		return usingTrunk;
	}

	public bool IsDev1()
	{
		ConfigureEndPoint();
		return usingDev1;
	}

	public bool IsDev2()
	{
		ConfigureEndPoint();
		return usingDev2;
	}

	public bool IsDev3()
	{
		ConfigureEndPoint();
		return usingDev3;
	}

	public bool IsDev4()
	{
		ConfigureEndPoint();
		return usingDev4;
	}

	public bool IsDev5()
	{
		ConfigureEndPoint();
		return usingDev5;
	}

	public bool IsHotfix()
	{
		ConfigureEndPoint();
		return usingHotfix;
	}

	public bool IsLocalDev()
	{
		ConfigureEndPoint();
		return usingLocal;
	}

	/// <summary>
	/// Checks the flags in a fixed order and returns the first match, so if two flags are set the
	/// earlier one wins. usingLocal is never checked, so a local setup, like having no flag set,
	/// yields "DEV". Each branch reruns ConfigureEndPoint, up to ten times per call.
	/// </summary>
	public string GetEnvironment()
	{
		if (IsProd())
		{
			return "PROD";
		}
		else if (IsStage())
		{
			return "STAGE";
		}
		else if (IsQA())
		{
			return "QA";
		}
		else if (IsTrunk())
		{
			return "TRUNK";
		}
		else if (IsDev1())
		{
			return "DEV1";
		}
		else if (IsDev2())
		{
			return "DEV2";
		}
		else if (IsDev3())
		{
			return "DEV3";
		}
		else if (IsDev4())
		{
			return "DEV4";
		}
		else if (IsDev5())
		{
			return "DEV5";
		}
		else if (IsHotfix())
		{
			return "HOTFIX";
		}
		else
		{
			return "DEV";
		}
	}
		
	/// <summary>
	/// Uses the same order and fallback as GetEnvironment, giving a display name for each
	/// environment.
	/// </summary>
	public string GetAppName()
	{
		if (IsProd())
		{
			return "myVEGAS";
		} 
		else if (IsStage())
		{
			return "myVEGAS S";
		}
		else if (IsQA())
		{
			return "myVEGAS QA";
		}
		else if (IsTrunk())
		{
			return "myVEGAS T";
		}
		else if (IsDev1())
		{
			return "myVEGAS d1";
		} 
		else if (IsDev2())
		{
			return "myVEGAS d2";
		}
		else if (IsDev3())
		{
			return "myVEGAS d3";
		}
		else if (IsDev4())
		{
			return "myVEGAS d4";
		}
		else if (IsDev5())
		{
			return "myVEGAS d5";
		}
		else if (IsHotfix())
		{
			return "myVEGAS HF";
		}
		else
		{
			return "myVEGAS D";
		}
	}

	public System.Uri GetBaseUrl() 
	{
		ConfigureEndPoint();
		string url = this.baseUrl;
		// Throws instead of building a Uri from an empty base.
		if (string.IsNullOrEmpty(url))
		{
			throw new System.InvalidOperationException("NetworkConfig.baseUrl is null or empty. (After executing ConfigureEndPoint().)");
		}
		// USE CASE: When we use an endpoint WITHOUT a trailing slash.
		if (!url.EndsWith("/"))
		{
			url += "/";
		}
		return new System.Uri(url);
	}

	/// <summary>
	/// Reads the page URL that Unity reports for the running player, not the configured endpoint.
	/// </summary>
	public string GetWebPlayerUrl()
	{
		return UnityEngine.Application.absoluteURL.ToString();
	}
}
