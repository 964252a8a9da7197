using UnityEngine;
using System.Collections.Generic;

// Reuses the copies of the effect prefabs: each Get... hands out an inactive copy, making a
// new one when every copy is in use. The caller places and activates it.
public class PoolManager : MonoBehaviour
{
	public static PoolManager current;

	public GameObject CollectStartEffect;
	public GameObject SmashEffect;
	public GameObject HighJumpCarSmashEffect;
	public GameObject SmokeTrail;

	private List<GameObject> _collectStartEffects = new List<GameObject>();
	private List<GameObject> _smashEffects = new List<GameObject>();
	private List<GameObject> _highJumpCarSmashEffects = new List<GameObject>();
	private List<GameObject> _smokeTrails = new List<GameObject>();

	private void Awake ()
	{
		current = this;
	}

	public GameObject GetCollectStartEffect ()
	{
		return GetFromPool(_collectStartEffects,CollectStartEffect);
	}

	public GameObject GetSmashEffect ()
	{
		return GetFromPool(_smashEffects,SmashEffect);
	}

	public GameObject GetHighJumpCarSmashEffect ()
	{
		return GetFromPool(_highJumpCarSmashEffects,HighJumpCarSmashEffect);
	}

	public GameObject GetSmokeTrail ()
	{
		return GetFromPool(_smokeTrails,SmokeTrail);
	}

	private GameObject GetFromPool (List<GameObject> pool, GameObject prefab)
	{
		for ( int i=pool.Count-1;i>=0;i--)
		{
			// a copy left on a car goes with the car's track:
			if ( pool[i] == null )
			{
				pool.RemoveAt(i);
			}
			else if ( !pool[i].activeSelf )
			{
				return pool[i];
			}
		}

		GameObject _copy = Instantiate(prefab);
		_copy.name = prefab.name;
		_copy.SetActive(false);
		pool.Add(_copy);
		return _copy;
	}
}
