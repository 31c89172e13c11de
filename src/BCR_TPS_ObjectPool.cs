/// <summary>
/// Preallocates a fixed number of copies of one object and hands them out in rotation, preferring
/// copies whose GameObject is inactive. Create must run before anything else: it fills m_pool by
/// calling the instantiate delegate once per slot and caches each copy's Type component. _Pop scans
/// from m_nextPopObjectIndex for the first inactive copy and falls back to the slot at that index
/// when every copy is active. It then moves the index past the slot it returned. Popping does not
/// activate the object, so a copy counts as free again once it is deactivated.
/// </summary>
public class BCR_TPS_ObjectPool<Type> where Type : UnityEngine.Component
{
	private class PoolObject
	{
		public UnityEngine.GameObject go;
		public Type component;
	}

	public delegate UnityEngine.Object InstantiateDelegate(UnityEngine.Object a_original);

	private PoolObject[] m_pool;
	private int m_nextPopObjectIndex;

	public BCR_TPS_ObjectPool()
	{
	}

	public void Create(UnityEngine.GameObject a_asset, int a_capacity)
	{
		Create(a_asset, a_capacity, true);
	}

	public void Create(UnityEngine.GameObject a_asset, int a_capacity, bool a_isActive)
	{
		Create(new InstantiateDelegate(UnityEngine.Object.Instantiate), a_asset, a_capacity, a_isActive);
	}

	public void Create(InstantiateDelegate a_delegate, UnityEngine.Object a_original, int a_capacity)
	{
		Create(a_delegate, a_original, a_capacity, true);
	}

	public void Create(InstantiateDelegate a_delegate, UnityEngine.Object a_original, int a_capacity, bool a_isActive)
	{
		m_pool = new PoolObject[a_capacity];

		for (int i = 0; i < a_capacity; ++i)
		{
			m_pool[i] = new PoolObject();
			// The delegate must return a GameObject, because go is used unchecked on the next
			// lines.
			m_pool[i].go = a_delegate(a_original) as UnityEngine.GameObject;
			m_pool[i].component = m_pool[i].go.GetComponent<Type>();
			// Passing false creates the whole pool inactive, so every slot is free for _Pop from
			// the start.
			m_pool[i].go.SetActive(a_isActive);
		}
	}

	private PoolObject _Pop()
	{
		int index = -1;

		for (int i = 0; i < m_pool.Length; ++i)
		{
			// Wraps around the array: with 4 slots and a next index of 3, the scan visits slots 3,
			// 0, 1, 2.
			int objectIndex = (m_nextPopObjectIndex + i) % m_pool.Length;
			PoolObject poolObject = m_pool[objectIndex];

			if (poolObject.go.gameObject.activeSelf == false)
			{
				index = objectIndex;
				break;
			}
		}

		// スタックしている？全て生存しているので、古い順からプール
		if (index == -1)
		{
			index = m_nextPopObjectIndex;
		}

		// Returning slot 3 of 4 sets the next index to 0, so the next scan starts just after the
		// slot handed out last.
		m_nextPopObjectIndex = (index + 1) % m_pool.Length;

		return m_pool[index];
	}

	public UnityEngine.GameObject Pop()
	{
		return _Pop().go;
	}

	public Type PopComponent()
	{
		return _Pop().component;
	}

	public UnityEngine.GameObject GetGameObject(int a_index)
	{
		return m_pool[a_index].go;
	}

	public Type GetComponent(int a_index)
	{
		return m_pool[a_index].component;
	}

	public int Count
	{
		get { return m_pool.Length; }
	}

	public void SetParent(UnityEngine.Transform a_parent)
	{
		for (int i = 0; i < m_pool.Length; ++i)
		{
			m_pool[i].go.transform.SetParentKeepLocalTransform(a_parent);
		}
	}

	public override string ToString()
	{
		string ret;
		ret = "next : " + m_nextPopObjectIndex + "\n";

		for (int i = 0; i < m_pool.Length; ++i)
		{
			ret = ret + m_pool[i].go.name + " = " + m_pool[i].go.activeSelf + "\n";
		}

		return ret;
	}
}
