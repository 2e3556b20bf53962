using System;
using System.Collections;

namespace SolvaRex
{
	/// <summary>
	/// A list that keeps insertion order plus a key lookup. Values are stored in both collections.
	/// </summary>
	internal class HashArray : ArrayList
	{
		private Hashtable myHash;

	public HashArray()

	{

	myHash = new Hashtable();

	}


	public object this[object key]

	{

	get

	{

	return myHash[key];

	}

	set

	{

	// Hashtable.Add throws on a duplicate key, so setting an existing key fails instead of
	// replacing it.
	myHash.Add(key, value);

	this.Insert(this.Count, value);

	}

	}

	public override void Remove(object key)

	{

	if (myHash.ContainsKey(key))

	{

	// Removes the list entry that is this key's own value object, not an equal value of another key.
	int index = 0;

	while (!ReferenceEquals(base[index], myHash[key])) index++;

	base.RemoveAt(index);

	myHash.Remove(key);

	}

	}


	public void Add(object key, object value)

	{

	this[key] = value;

	}


	/// <summary>
	/// Blocks adding a value without a key, which would leave the list and the lookup out of step.
	/// </summary>
	public override int Add(object obj)

	{

	Exception ex = new Exception("HashArray add: You must add Key and value");

	throw ex;

	}


	public bool ContainsKey(object key)

	{

	return

	myHash.ContainsKey(key);

	}

	}
}
