#region UsingDirectives

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

using Object = UnityEngine.Object;

#endregion

public class Common
{
	// Android View system UI visibility flags.
	const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x1000;
	const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x2;
	const int SYSTEM_UI_FLAG_FULLSCREEN = 0x4;

	const int keysize = 256;
	static AndroidJavaObject decorView;

	public static readonly string BundleIdentifier;
	public static readonly string BundleVersion;

	public static readonly bool isRoot;

	static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("tu89geji340t89u2");

	static Common()
	{
		using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			BundleIdentifier = activity.Call<string>("getPackageName");

			using (var pm = activity.Call<AndroidJavaObject>("getPackageManager"))
			using (var metaData = pm.Call<AndroidJavaObject>("getPackageInfo", BundleIdentifier, 0))
				BundleVersion = metaData.Get<string>("versionName");

			using (var window = activity.Call<AndroidJavaObject>("getWindow"))
				decorView = window.Call<AndroidJavaObject>("getDecorView");
		}

		string[] places = { "/sbin/", "/system/bin/", "/system/xbin/", "/data/local/xbin/",
								"/data/local/bin/", "/system/sd/xbin/", "/system/bin/failsafe/", "/data/local/" };
		isRoot = false;
#if !UNITY_EDITOR
		foreach (var p in places)
			if (File.Exists(p + "su"))
			{
				isRoot = true;
				break;
			}
#endif
	}

	public static bool IsInternetConnection
	{
		get
		{
			switch (Application.internetReachability)
			{
				case NetworkReachability.ReachableViaCarrierDataNetwork:
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return true;
				default:
					return false;
			}
		}
	}

	public static bool isShaders
	{
		get
		{
			return SystemInfo.graphicsMemorySize <= 128;
		}
	}

	public static void TurnImmersiveModeOn()
	{
		if (decorView != null)
			try
			{
				decorView.Call("setSystemUiVisibility",
									SYSTEM_UI_FLAG_FULLSCREEN |
									SYSTEM_UI_FLAG_HIDE_NAVIGATION |
									SYSTEM_UI_FLAG_IMMERSIVE_STICKY);
			}
			catch (AndroidJavaException)
			{
			}
	}

	public static float deltaGameTime
	{
		get
		{
			if (Time.timeScale > 1)
				return Time.deltaTime / Time.timeScale;
			else
				return Time.deltaTime;
		}
	}

	public static float realDeltaTime
	{
		get
		{
			if (Time.timeScale != 0)
				return Time.deltaTime / Time.timeScale;
			else
				return 0;
		}
	}

	public static string Encrypt(string plainText, string passPhrase)
	{
		byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
		PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
		byte[] keyBytes = password.GetBytes(keysize / 8);
		using (var symmetricKey = new RijndaelManaged())
		{
			symmetricKey.Mode = CipherMode.CBC;
			using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
					{
						cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
						cryptoStream.FlushFinalBlock();
						byte[] cipherTextBytes = memoryStream.ToArray();
						return Convert.ToBase64String(cipherTextBytes);
					}
				}
			}
		}
	}
	public static string Decrypt(string cipherText, string passPhrase)
	{
		byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
		PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
		byte[] keyBytes = password.GetBytes(keysize / 8);
		using (var symmetricKey = new RijndaelManaged())
		{
			symmetricKey.Mode = CipherMode.CBC;
			using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
			{
				using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
				{
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
					{
						byte[] plainTextBytes = new byte[cipherTextBytes.Length];
						// A single Read may return only part of the text, so it reads until the end.
						int decryptedByteCount = 0;
						int readCount;
						while ((readCount = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
							decryptedByteCount += readCount;
						return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
					}
				}
			}
		}
	}

	public static float GetRandomGaussian (double mu, double sigma)
	{
		return (float)(sigma * Math.Acos(UnityEngine.Random.Range(-1f,1f)) / Mathf.PI + mu - sigma / 2.0);
	}

	public static int getStars(int level, int score)
	{
		int stars = 0;

		LevelController currentLevelController = ScriptLevelUpdater.GetLevel(level);
		if (score >= currentLevelController.ScoreTarget1)
			stars = 1;

		if (score >= currentLevelController.ScoreTarget2)
			stars = 2;


		if (score >= currentLevelController.ScoreTarget3)
			stars = 3;

		return stars;
	}

	public static string CalculateMd5Hash(string input)
	{
		// step 1, calculate MD5 hash from input
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		Byte[] bytes = encoding.GetBytes(input);
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		Byte[] hash = md5.ComputeHash(bytes);

		// step 2, convert byte array to hex string
		string hashString = String.Empty;
		for (int i = 0; i < hash.Length; i++)
		{
			hashString += Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		return hashString.PadLeft(32, '0');
	}

	public static float Angle(Vector3 delta)
	{
		return Vector3.Angle(delta, Camera.main.transform.right) * (delta.y < 0 ? -1 : 1);
	}

	public static string SecondsToTime(float secs)
	{
		TimeSpan result = TimeSpan.FromSeconds(secs);
		return string.Format("{0:D1}:{1:D2}", result.Minutes, result.Seconds);
	}

	public static int getCheckedCount(int mask)
	{
		int count = 0;
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) != 0)
				count++;

			mask >>= 1;
		}
		return count;
	}


	public static int getIndexFromMask(int mask, int rank)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & 1) != 0)
			{
				if (rank == 0)
					return i;

				rank--;
			}

			mask >>= 1;
		}
		return -1;
	}
}
