/*
 * Tracks one pending audio-controller load and routes status queries and unloading to an
 * asset-bundle request or a Resources async request, chosen by loadType. Only the field that
 * matches loadType is read, and Prefab and None have no pending request, so they report done
 * straight away.
 */
using System;
using UnityEngine;

namespace OBMEREX.Audio
{
	public class OBMEREX_AudioControllerRequest
	{
		public string assetId;

		public OBMEREX_AssetRequest assetRequest;

		public ResourceRequest resourceRequest;

		public Action<OBMEREX_AudioControllerRequest> onFinish;

		public AudioController ac;

		public OBMEREX_AudioControllerRequest.LoadType loadType;

		public enum LoadType
		{
			None,
			AssetBundle,
			Prefab,
			Resources
		}

		public bool IsAssetBundleLoad()
		{
			return this.loadType == OBMEREX_AudioControllerRequest.LoadType.AssetBundle;
		}

		public bool IsPrefabLoad()
		{
			return this.loadType == OBMEREX_AudioControllerRequest.LoadType.Prefab;
		}

		public bool IsResoucesLoad()
		{
			return this.loadType == OBMEREX_AudioControllerRequest.LoadType.Resources;
		}

		/// <summary>
		/// AssetBundle and Resources defer to their own request, and every other load type counts
		/// as already finished.
		/// </summary>
		public bool IsDone()
		{
			if (this.loadType == OBMEREX_AudioControllerRequest.LoadType.AssetBundle)
			{
				return this.assetRequest.IsDone();
			}
			return this.loadType != OBMEREX_AudioControllerRequest.LoadType.Resources || this.resourceRequest.isDone;
		}

		/// <summary>
		/// Prefab and None report a fixed 100 with no request behind them.
		/// </summary>
		public float GetProgress()
		{
			if (this.loadType == OBMEREX_AudioControllerRequest.LoadType.AssetBundle)
			{
				return this.assetRequest.GetProgress();
			}
			if (this.loadType != OBMEREX_AudioControllerRequest.LoadType.Resources)
			{
				return 100f;
			}
			return this.resourceRequest.progress;
		}

		/// <summary>
		/// The Resources branch checks for a missing request or asset, but the AssetBundle branch
		/// calls assetRequest without a null check, so it must be set.
		/// </summary>
		public void Unload()
		{
			if (this.loadType == OBMEREX_AudioControllerRequest.LoadType.AssetBundle)
			{
				this.assetRequest.UnloadRequest();
			}
			else if (this.loadType == OBMEREX_AudioControllerRequest.LoadType.Resources && this.resourceRequest != null && this.resourceRequest.asset != null)
			{
				Resources.UnloadAsset(this.resourceRequest.asset);
			}
		}
	}
}
