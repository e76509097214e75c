/*
 * Wraps one asset bundle download. The constructor starts a WWW request, and a caller then either
 * polls WaitForLoadAssetBundle or runs CoLoadAssetBundle until the bundle is ready. When
 * decryption is requested, the downloaded bytes are decrypted once and loaded from memory, and
 * that bundle is used in place of the WWW one. Asset loads started through LoadAssetAsync are
 * cached by request handle, so later polls and GetAsset calls reuse them. Unload releases both
 * bundles and disposes the download.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleProxy
{
	public enum Result
	{
		Done,
		Wait,
		Error
	}

	/// <summary>
	/// Created in the constructor, so the download begins as soon as the proxy exists; Unload sets
	/// it to null.
	/// </summary>
	private WWW				_WebAccessor			= null;
	/// <summary>
	/// Filled lazily by LoadEncryptedAssetBundle and stays null when no decryption is requested.
	/// </summary>
	private AssetBundle		_DecryptedAssetBundle	= null;
	private string 			_BundleName 			= null;
	private int				_Count					= 0;

	/// <summary>
	/// One async request per caller request handle, shared by LoadAssetAsync and GetAsset.
	/// </summary>
	private Dictionary<int, AssetBundleRequest> _Requests	= null;

	private bool			 _NeedToDecrypt			 = false;

	public AssetBundleProxy(string url, int count, string bundleName, bool needToDecrypt)
	{
		_WebAccessor	= new WWW(url);
		_Count 			= count;
		_BundleName		= bundleName;

		_DecryptedAssetBundle = null;
		_Requests = new Dictionary<int, AssetBundleRequest>();

		_NeedToDecrypt = needToDecrypt;
	}

	public string BundleName
	{
		get
		{
			return _BundleName;
		}
		private set
		{
			_BundleName = value;
		}
	}
	public int Count
	{
		get
		{
			return _Count;
		}

		set
		{
			_Count = value;
		}
	}

	/// <summary>
	/// Destroys the asset of every cached request, but the entries stay in the dictionary.
	/// </summary>
	public void DestroyRequested()
	{
		Dictionary<int, AssetBundleRequest>.Enumerator iter = _Requests.GetEnumerator();
		while (iter.MoveNext())
		{
			Object.Destroy(iter.Current.Value.asset);
		}
	}

	/// <summary>
	/// Unloads whichever bundles exist before disposing the download; unloadAll is passed straight
	/// to AssetBundle.Unload.
	/// </summary>
	public void Unload(bool unloadAll)
	{
		if (_WebAccessor != null && _WebAccessor.assetBundle != null)
		{
			_WebAccessor.assetBundle.Unload(unloadAll);
		}

		if (_DecryptedAssetBundle != null)
		{
			_DecryptedAssetBundle.Unload(unloadAll);
			_DecryptedAssetBundle = null;
		}

		if (_WebAccessor != null)
		{
			_WebAccessor.Dispose();
			_WebAccessor = null;
		}
	}

	/// <summary>
	/// Returns null when no request was cached for the handle; with instantiate set, it returns a
	/// clone instead of the shared asset.
	/// </summary>
	public T GetAsset<T>(int assetNameHash, bool instantiate = false) where T : Object
	{
		AssetBundleRequest request;
		if (!_Requests.TryGetValue(assetNameHash, out request))
			return null;

		if (instantiate)
			return GameObject.Instantiate(request.asset) as T;

		return request.asset as T;
	}

	public T LoadAssetImmediately<T>(string assetName) where T : Object
	{
		return GameObject.Instantiate(GetLoadedBundle().LoadAsset(assetName)) as T;
	}

	/// <summary>
	/// Falls back to the WWW bundle when decryption produced no bundle.
	/// </summary>
	private AssetBundle GetLoadedBundle()
	{
		if (_NeedToDecrypt)
		{
			LoadEncryptedAssetBundle();
			if (_DecryptedAssetBundle)
				return _DecryptedAssetBundle;
		}
		return _WebAccessor.assetBundle;
	}

	/// <summary>
	/// Meant to be polled: the first call for a handle starts the load and returns Wait, and later
	/// calls return Done once the request has finished with a non-null asset.
	/// </summary>
	public Result LoadAssetAsync(ResourceMgr.LoadedBase loadedBase)
	{
		int assetNameHash = loadedBase.m_AssetRequestHandle;
		AssetBundleRequest request;
		if (!_Requests.TryGetValue(assetNameHash, out request))
		{
			request = GetLoadedBundle().LoadAssetAsync(loadedBase.m_Name);
			if (request == null ||
				request.allAssets == null ||
				request.allAssets.Length == 0)
				return Result.Error;

			_Requests.Add(assetNameHash, request);
			return Result.Wait;
		}
		else if (request.isDone && request.asset)
		{
			return Result.Done;
		}

		return Result.Wait; // wait until loaded
	}

	public Result WaitForLoadAssetBundle()
	{
		if (!_WebAccessor.isDone)
			return Result.Wait;

		var err = _WebAccessor.error;
		if( !string.IsNullOrEmpty(err) )
		{
			Debug.LogError(BundleName + " Load Error!! because "+err);
			return Result.Error;
		}

		return Result.Done;
	}

	/// <summary>
	/// On a download error the coroutine stops right after yielding the WWW, so the caller's last
	/// Current is the WWW, not a bundle.
	/// </summary>
	public IEnumerator CoLoadAssetBundle()
	{
		yield return _WebAccessor;

		if (!string.IsNullOrEmpty(_WebAccessor.error) )
		{
			Debug.LogError(BundleName + " Load Error!! because "+_WebAccessor.error);
			yield break;
		}

		if (_NeedToDecrypt)
		{
			LoadEncryptedAssetBundle();
		}

		yield return (_NeedToDecrypt && _DecryptedAssetBundle) ? _DecryptedAssetBundle : _WebAccessor.assetBundle;
	}

	/// <summary>
	/// Decrypts and loads only when no decrypted bundle is cached yet, so repeated calls reuse the
	/// first result.
	/// </summary>
	private void LoadEncryptedAssetBundle()
	{
		if (_DecryptedAssetBundle == null)
		{
			byte[] decrypted = Cryptography.DecryptFromMemory(_WebAccessor.bytes, "1234");
			_DecryptedAssetBundle = AssetBundle.LoadFromMemory(decrypted);
		}
	}
}
