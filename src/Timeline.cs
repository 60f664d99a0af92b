using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values keyed by time, given relative to now (PhotonNetwork.time). Get interpolates between the
/// neighbouring keys and holds the first and last values beyond them. LockTime freezes "now" so
/// that several calls agree on it.
/// </summary>
public class Timeline<T>
{
	// Keys this far in the past are dropped, keeping the one that bounds the rest
	private const double history = 5.0;

	private readonly SortedList<double, T> keys = new SortedList<double, T>();
	private readonly System.Func<T, T, float, T> lerp;
	private int locks;
	private double lockedNow;

	public Timeline()
	{
		if(typeof(T) == typeof(Vector3))
			lerp = (System.Func<T, T, float, T>)(object)new System.Func<Vector3, Vector3, float, Vector3>(Vector3.Lerp);
		else if(typeof(T) == typeof(Quaternion))
			lerp = (System.Func<T, T, float, T>)(object)new System.Func<Quaternion, Quaternion, float, Quaternion>(Quaternion.Lerp);
		else
			throw new System.NotSupportedException("Timeline of " + typeof(T).Name);
	}

	private double Now()
	{
		return locks > 0 ? lockedNow : PhotonNetwork.time;
	}

	public void LockTime()
	{
		if(locks++ == 0)
			lockedNow = PhotonNetwork.time;
	}

	public void UnlockTime()
	{
		if(locks > 0)
			locks--;
	}

	/// <summary>
	/// How far a time stamp lies from now: negative for the past.
	/// </summary>
	public double RelativeTime(double timeStamp)
	{
		return timeStamp - Now();
	}

	public void Set(double t, T value)
	{
		double now = Now();
		keys[now + t] = value;
		while(keys.Count > 2 && keys.Keys[1] < now - history)
			keys.RemoveAt(0);
	}

	public T Get(double t)
	{
		if(keys.Count == 0)
			return default(T);

		double at = Now() + t;
		IList<double> times = keys.Keys;
		int last = times.Count - 1;
		if(at <= times[0])
			return keys.Values[0];
		if(at >= times[last])
			return keys.Values[last];

		int i = 1;
		while(times[i] < at)
			i++;
		return lerp(keys.Values[i - 1], keys.Values[i], (float)((at - times[i - 1]) / (times[i] - times[i - 1])));
	}

	public void Clear()
	{
		keys.Clear();
	}

	/// <summary>
	/// Drops the keys after now.
	/// </summary>
	public void ClearFutures()
	{
		double now = Now();
		while(keys.Count > 0 && keys.Keys[keys.Count - 1] > now)
			keys.RemoveAt(keys.Count - 1);
	}
}
