/*
 * Generic MonoBehaviour singleton: Awake stores the component, and both getters return it.
 */
using UnityEngine;

public class SingletonBehaviour<S> : MonoBehaviour where S : MonoBehaviour
{
	static S mSingleton;

	public virtual void Awake()
	{
		mSingleton = this as S;
	}

	/// <summary>
	/// Get singleton or NULL.
	/// </summary>

	static public S GetInst()
	{
		return mSingleton;
	}

	static public S GetInstance()
	{
		return mSingleton;
	}
}
