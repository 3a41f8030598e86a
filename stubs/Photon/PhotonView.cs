// Stands in for Photon PUN's PhotonView, Photon.MonoBehaviour, the [RPC] attribute, PhotonTargets and PhotonMessageInfo.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute
{
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	public PhotonView photonView;

	public PhotonMessageInfo() { sender = PhotonNetwork.player; }

	internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; }
}

public class PhotonView : Photon.MonoBehaviour
{
	internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	internal static int lastViewID;
	int _viewID;
	public int ownerId;

	public int viewID
	{
		get { return _viewID; }
		set
		{
			if (views.TryGetValue(_viewID, out PhotonView old) && ReferenceEquals(old, this)) views.Remove(_viewID);
			_viewID = value;
			if (value != 0) views[value] = this;
		}
	}

	/// <summary>
	/// Null unless the local player owns the view, whereas PUN looks up whichever player owns it.
	/// </summary>
	public PhotonPlayer owner => ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;

	public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

	public virtual void Awake()
	{
		if (_viewID == 0 || (views.TryGetValue(_viewID, out PhotonView other) && other && !ReferenceEquals(other, this)))
			viewID = ++lastViewID;
		else
			views[_viewID] = this;
	}

	public virtual void OnDestroy()
	{
		if (views.TryGetValue(_viewID, out PhotonView v) && ReferenceEquals(v, this)) views.Remove(_viewID);
	}

	public static PhotonView Find(int viewID)
	{
		return views.TryGetValue(viewID, out PhotonView v) && v ? v : null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		// Nothing is sent over a network here: All and AllBuffered run the method locally,
		// MasterClient runs it only on the master client, and Others and OthersBuffered run
		// nothing. PUN also delivers the call to the other players.
		if (PhotonNetwork.CanSendRPC(methodName) && (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)))
			ExecuteRPC(methodName, parameters);
	}

	/// <summary>
	/// Runs the method only when the target is the local player; PUN would send the call to that
	/// player instead.
	/// </summary>
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == null) Debug.LogError("RPC " + methodName + " can't be sent to a null player.");
		else if (PhotonNetwork.CanSendRPC(methodName) && targetPlayer.isLocal) ExecuteRPC(methodName, parameters);
	}

	void ExecuteRPC(string methodName, object[] parameters)
	{
		parameters = parameters ?? new object[0];
		bool found = false;
		foreach (Component c in GetComponents(typeof(UnityEngine.MonoBehaviour)))
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(RPC), true)) continue;
				object[] args = MatchArguments(m.GetParameters(), parameters);
				if (args == null) continue;
				found = true;
				try { m.Invoke(c, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with [RPC] that takes " + parameters.Length + " argument(s).");
	}

	object[] MatchArguments(ParameterInfo[] ps, object[] parameters)
	{
		int n = parameters.Length;
		bool withInfo = ps.Length == n + 1 && ps[n].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != n && !withInfo) return null;
		object[] args = new object[ps.Length];
		for (int i = 0; i < n; i++)
		{
			Type t = ps[i].ParameterType;
			object a = parameters[i];
			if (a == null ? t.IsValueType : !t.IsInstanceOfType(a) && !(t.IsEnum && Enum.GetUnderlyingType(t) == a.GetType())) return null;
			args[i] = a != null && t.IsEnum ? Enum.ToObject(t, a) : a;
		}
		if (withInfo) args[n] = new PhotonMessageInfo(PhotonNetwork.player, this);
		return args;
	}
}
