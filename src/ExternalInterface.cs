/*
 * Bridges the Unity game to native Android code and reports device state. Outgoing calls go
 * through callMyJavaMethod, which invokes a named method on the current Android activity, while
 * the public methods taking one string (SetVersionName, SetAddressList, GetTotalMemory and the
 * like) act as receivers that store a reply or pass it on. Each lowercase hardware query
 * increments a shared pending counter before its request, and the matching capitalized receiver
 * stores its string and decrements it. OnCallbackCompleted therefore runs once, when every
 * outstanding query in a batch has answered.
 */
using UnityEngine;
using System.Collections.Generic;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ExternalInterface : SingletonBehaviour<ExternalInterface>
{
	public delegate void StringCallback(string arg);
	StringCallback m_mobileNetCall;

	/// <summary>
	/// Pending-reply counter: -1 means idle, and positive values count unanswered hardware queries.
	/// </summary>
	private int m_methodIndex = -1;

	/// <summary>
	/// Raw reply strings as received; OnCallbackCompleted parses the memory, core and frequency
	/// values with GetInt32.
	/// </summary>
	private string m_totalMemory;
	private string m_availMemory;
	private string m_cpuName;
	private string m_cpuNumCores;
	private string m_MaxCpuFreq;
	private string m_osVersion;

	public string totalMemory {
		get { return m_totalMemory; }
	}

	public string availMemory {
		get { return m_availMemory; }
	}
	
	public string cpuName {
		get { return m_cpuName; }
	}
	
	public string cpuNumCores {
		get { return m_cpuNumCores; }
	}
	
	public string maxCpuFreq {
		get { return m_MaxCpuFreq; }
	}
	
	public string osVersion {
		get { return m_osVersion; }
	}

	/// <summary>
	/// Answers synchronously from Unity's reachability: "-1" for no network, "1" for carrier data,
	/// "2" otherwise, such as Wi-Fi or LAN.
	/// </summary>
	public void GetMobileNet(StringCallback callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			callback("-1");
		} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			callback("1");
		} else {
			callback("2");
		}
	}

	public void GetVersionName()
	{
		callJavaMethod("GetVersionName",new object[0]);
	}

	public void GetAddressList()
	{
		callJavaMethod("getAddressList",new object[0]);
	}

	public void ReceiveAndroidNetWork(string arg)
   	{
    	if (m_mobileNetCall != null) {
				m_mobileNetCall(arg);
			}
	}
	
	public void SetVersionName(string arg)
   	{
		ClientConfig.VERSION_NAME = arg;
	}

	/// <summary>
	/// Expects records joined by '$', each written as "number~name"; a record that does not split
	/// into exactly two fields is skipped, so "123~Ann$bad" yields one entry. The list goes to
	/// FriendManager even when it is empty.
	/// </summary>
	public void SetAddressList(string arg)
	{
		List<stAndroidAddress> addsList = new List<stAndroidAddress>();
		string[] arrays = arg.Split('$');
		for (int i = 0, count = arrays.Length; i < count; i++) {
			string[] data = arrays[i].Split('~');
			if (data.Length != 2)
				continue;
			stAndroidAddress comboInfo = new stAndroidAddress();
			comboInfo.number = data[0];
			comboInfo.name = data[1];
			addsList.Add(comboInfo);
			Debug.Log(comboInfo.name + ":" + comboInfo.number);
		}
		SingletonObject<FriendManager>.GetInst().SetAddressList(addsList);
	}

	public void GetMobileInfo()
	{
	}

	/// <summary>
	/// Counts the request before issuing it so that its receiver, GetTotalMemory(string), can
	/// balance the counter.
	/// </summary>
	public void getTotalMemory()
	{
		RetainCountAdd();
		callJavaMethod("GetTotalMemory",new object[0]);
	}
	
	public void GetTotalMemory(string arg)
	{
		m_totalMemory = arg;
		RetainCountSubtract();
	}
	
	public void getAvailMemory()
	{
		RetainCountAdd();
		callJavaMethod("GetAvailMemory",new object[0]);
	}
	
	public void GetAvailMemory(string arg)
	{
		m_availMemory = arg;
		RetainCountSubtract();
	}
	
	public void getCpuName()
	{
		RetainCountAdd();
		callJavaMethod("GetCpuName",new object[0]);
	}
	
	public void GetCpuName(string arg)
	{
		m_cpuName = arg;
		RetainCountSubtract();
	}
	
	public void getNumCores()
	{
		RetainCountAdd();
		callJavaMethod("GetNumCores",new object[0]);
	}
	
	public void GetNumCores(string arg)
	{
		m_cpuNumCores = arg;
		RetainCountSubtract();
	}
	
	public void getMaxCpuFreq()
	{
		RetainCountAdd();
		callJavaMethod("GetMaxCpuFreq",new object[0]);
	}
	
	public void GetMaxCpuFreq(string arg)
	{
		m_MaxCpuFreq = arg;
		RetainCountSubtract();
	}
	
	public void getVersion()
	{
		RetainCountAdd();
		callJavaMethod("GetVersion",new object[0]);
	}
	
	public void GetVersion(string arg)
	{
		m_osVersion = arg;
		RetainCountSubtract();
	}

	public void callJavaMethod(string method,object[] args = null)
	{
	}
	
	/// <summary>
	/// Does nothing off Android. On Android it looks up UnityPlayer.currentActivity and calls the
	/// named instance method with args, and the using blocks release both Java references
	/// afterwards.
	/// </summary>
	public void callMyJavaMethod(string method,params object[] args)
	{
		if(Application.platform == RuntimePlatform.Android) 
		{
			using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj.Call(method,args);
				}
			}
		}
	}

	/// <summary>
	/// The argument array puts serverId before price, so the order sent does not follow this
	/// parameter order.
	/// </summary>
	public void MyCardBuy(string gameId, string userId, int price, string productId, string serverId="203.0.113.10")
	{
		callMyJavaMethod("MyCardBuy",new object[]{gameId, userId, serverId, price, productId});
	}

	public void GoogleBuy(string productId, string goodId)
	{
		callMyJavaMethod( "GoogleBuy",new object[]{productId, goodId} );
	}

	public void GoogleConsume(string playerId)
	{
		callMyJavaMethod( "Consume",new object[]{playerId} );
	}

	public void UM_StartLevel(string level)
	{
		callMyJavaMethod("UM_StartLevel",new object[]{level});
	}

	public void UM_FailLevel(string level)
	{
		callMyJavaMethod("UM_FailLevel",new object[]{level});
	}

	public void UM_FinishLevel(string level)
	{
		callMyJavaMethod("UM_FinishLevel",new object[]{level});
	}

	public void UM_Pay(double money,double coin,int source)
	{
		callMyJavaMethod("UM_Pay",new object[]{money,coin,source});
	}

	public void UM_Pay(double money,string item,int number,double price,int source)
	{
		callMyJavaMethod("UM_Pay",new object[]{money,item,number,price,source});
	}

	public void UM_Buy(string item,int number,double price)
	{
		callMyJavaMethod("UM_Buy",new object[]{item,number,price});
	}

	public void UM_SetPlayerLevel(int level)
	{
		callMyJavaMethod("UM_SetPlayerLevel",new object[]{level});
	}

	public void UM_Use(string item,int number,double price)
	{
		callMyJavaMethod("UM_Use",new object[]{item,number,price});
	}
	
	/// <summary>
	/// Reached only through RetainCountSubtract when the counter drops to zero; it parses the
	/// stored memory, core and frequency strings and checks them against fixed minimums and
	/// render-texture support.
	/// </summary>
	private void OnCallbackCompleted()
	{
		int totalMemeoy = GetInt32(m_totalMemory);
		int availMemeoy = GetInt32(m_availMemory);
		int coreNum = GetInt32(m_cpuNumCores);
		int maxCpuFreq = GetInt32(m_MaxCpuFreq);
		
		if( totalMemeoy < 650 ) {
			return;
		}
		
		if( coreNum < 1 ) {
			return;
		}
		
		if( maxCpuFreq < 1000 ) {
			return;
		}
		
		if( ! SystemInfo.supportsRenderTextures ) {
			return;
		}
	}

	/// <summary>
	/// Keeps the part before the first '.', so "1843.75" becomes "1843"; a string starting with '.'
	/// is passed whole, since a dotIndex of 0 fails the &gt; 0 test.
	/// </summary>
	private int GetInt32(string arg)
	{
		int dotIndex = arg.IndexOf('.');
		string str;
		if (dotIndex > 0) {
			str = arg.Substring(0, dotIndex);
		} else {
			str = arg;
		}
		str.Trim();
		
		return MyConvert_Convert.ToInt32( str );
	}

	/// <summary>
	/// Lifts an idle counter from -1 to 0 before counting, so the first query of a batch yields 1.
	/// </summary>
	private void RetainCountAdd()
	{
		if( m_methodIndex == -1 )
			m_methodIndex = 0;
		
		++m_methodIndex;
	}

	/// <summary>
	/// Example: three queries raise the counter to 3; the third reply brings it to 0, which fires
	/// OnCallbackCompleted and resets the counter to -1 for the next batch.
	/// </summary>
	private void RetainCountSubtract()
	{
		--m_methodIndex;
		if( m_methodIndex == 0 )  {
			OnCallbackCompleted();
			m_methodIndex = -1;
		}
	}

}
