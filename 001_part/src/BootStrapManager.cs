/*
 * Drives the boot scene. Start makes sure the save folders exist and loads BootSaveData. On a
 * first launch it clears PlayerPrefs, applies the last listed screen resolution in full screen and
 * saves the first-run flag. It then picks tk2d's 2x or 1x platform by screen height and starts
 * delayStart. delayStart swaps the two logo objects and runs LoadGlobalVariables, which waits on
 * TestConnection and then reads the bundled globalvars resource. Once globalDataLoaded is set,
 * delayStart calls Init, whose BeginGame enables the audio object and loads titlescreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class BootStrapManager : MonoBehaviour {
	public GameObject fenlenoLogo;
	public GameObject galroRel;
	public static string BootSaveFileName = "BootSave.sav";
	public GameObject audioInitPrefab;

	private string fileName;
	private string expPath;
	
	public string SoundbankURL_iOS;
	public string SoundbankURL_Windows;
	
	public UILabel percentLabel;
	public UITexture BGTexture;
	
	private BootSaveData bootSaveData;

	public float buildVersionNumber = 1.4f;
	private float appStoreVersion;
	
	public List<string> supportedEventNames;

	/// <summary>
	/// Set true at the end of LoadGlobalVariables; delayStart checks it every frame and calls Init
	/// only after it becomes true.
	/// </summary>
	private bool globalDataLoaded = false;
	
	/// <summary>
	/// Shared with TestConnection, which clears it on every exit; LoadGlobalVariables waits until
	/// it is false.
	/// </summary>
	private bool checkingConnection = false;
	private bool thereIsConnection = false;
	
	void Awake () {
		QualitySettings.SetQualityLevel(0, true);
	}
	
	// Use this for initialization
	void Start () {
		if (!Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet/")) {
			Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet");
		}
		Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet");
		
		bootSaveData = new BootSaveData();
		bootSaveData.Load();
		
		// First-launch setup runs only while the loaded flag is 0. Save stores 1, so later
		// launches skip it, and PlayerPrefs are wiped only when no DataLogManager save file exists
		// in the Personal folder.
		if (bootSaveData.firstTimeRunning == 0) {
			if (!File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + DataLogManager.SaveFileName)) 
			{
				PlayerPrefs.DeleteAll();
			}
			
			Resolution res = Screen.resolutions[Screen.resolutions.Length-1];
			
			Screen.SetResolution(res.width, res.height, true);
			
			bootSaveData.firstTimeRunning = 1;
			bootSaveData.Save();
		}
		
		// Example: a 1080-pixel-high screen selects "2x" and HD, while a 600-pixel-high one
		// selects "1x".
		if (Screen.height >= 720) {
			tk2dSystem.CurrentPlatform = "2x";
			SceneLoader.isHD = true;
		} else {
			tk2dSystem.CurrentPlatform = "1x";
			SceneLoader.isHD = false;
		}
		
		StartCoroutine(delayStart());
	}
	
	void OnDestroy() {
		StopAllCoroutines();
	}
	
	private void Init() {
		Debug.Log(expPath+"/"+"Windows"+"/"+fileName);

		BeginGame();
	}
	
	IEnumerator delayStart(){
		//Switching this on to start the game sequence properly

		yield return new WaitForSeconds(2);
		galroRel.SetActive(false);
		fenlenoLogo.SetActive(true);
		
		yield return new WaitForSeconds(2);
		
		StartCoroutine("LoadGlobalVariables");

		
		while(!globalDataLoaded) {
			yield return null;
		}
		
		Init();
	}
	
	private void BeginGame() {
		audioInitPrefab.SetActive(true);
		
		if(bootSaveData.finishedTutorial == 1) {
		Application.LoadLevel("titlescreen");
		} else {
			Application.LoadLevel("titlescreen");
		}
	}
	
	public IEnumerator LoadGlobalVariables() {
		string serializedString = string.Empty;
		float version = 0;
		
		// This is set before TestConnection starts because that coroutine runs synchronously up to
		// its first yield and may already clear the flag. Setting it afterwards would leave the
		// loop below waiting forever.
		checkingConnection = true;
		StartCoroutine("TestConnection");
		
		while(checkingConnection)
		{
			yield return null;
		}
		Debug.Log("Connection? " + thereIsConnection);
		
		//note -- always loads local
		thereIsConnection = false;

		//if there's no connection or the www cannot be accessed... load our local versions
		globalDataLoaded = false;
		Debug.Log("no data found. Loading default variables");
		// If no TextAsset named globalvars exists under a Resources folder, file is null and
		// reading its text throws.
		TextAsset file = Resources.Load("globalvars") as TextAsset;
		serializedString = file.text;
		
		Dictionary<string, string> elements = JSONHelper.ConvertStringToDict(serializedString);
		
		appStoreVersion = buildVersionNumber;
		
		//let the bootstrap know that we're done with this part
		globalDataLoaded = true;
	}
	
	public IEnumerator TestConnection() {
		checkingConnection = true;
		
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			thereIsConnection = false;
			checkingConnection = false;
			Debug.Log("NetworkReachability: Not reachable");
			yield break;
		}
		
		// timeTaken adds up frame times while waiting for the ping. With maxTime at 2 and 60
		// frames per second, the ping gets about 120 frames before the test reports no connection.
		float timeTaken = 0;
		float maxTime = 2.0f;
		while(true) {
			Ping testPing = new Ping("74.125.224.72");
			timeTaken = 0;
			while (!testPing.isDone){
				timeTaken += Time.deltaTime;
				if(timeTaken > maxTime) {
					thereIsConnection = false;
					checkingConnection = false;
					yield break;
				}
				yield return null;
			}
			if (timeTaken <= maxTime) {
				thereIsConnection = true;
				checkingConnection = false;
			}
			yield break;
		}
	}
	
	public bool CheckIfFileExists(string path)
	{
		FileInfo file = new FileInfo(path);
		if(file == null || !file.Exists)
		{
			return false;
		}
		return true;
	}
	
	public string LoadFromFile(string path, bool encrypted)
	{
		
		// path is relative to the game folder in application data. The method returns null when
		// the file is absent, and it decrypts encrypted content with the same key as BootSaveData.
		string finalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet/" + path;
				
		Debug.Log(finalPath);
		if(File.Exists(finalPath))
		{
			StreamReader readFile = new StreamReader(finalPath);
            string serializedString = readFile.ReadToEnd();
			readFile.Close();
			
			if(encrypted == true)
				return StringCipher.Decrypt(serializedString, "SAVE_CIPHER_PASSWORD");
			else {
				Debug.Log("Unencrypted string loaded");
                return serializedString;
			}
		}
		
		return null;
	}
	
	public string LoadFromFile(string path)
	{
		return LoadFromFile(path, true);
	}
	
	private void OnHideUnity(bool hide)
	{
	}
	
	
	#region WWW Downloading
	
	/// <summary>
	/// Downloads downloadURL and, when there is no error, writes its bytes to
	/// expPath/platformPath/fileName, creating the folder first. BeginGame runs whether or not the
	/// download succeeded.
	/// </summary>
	IEnumerator saveData(string downloadURL, string platformPath) {
		Debug.Log(downloadURL);
		WWW www = new WWW(downloadURL);
		percentLabel.text = "Downloading...";
        
        yield return www;
        
        if (www == null) {
            Debug.Log("The url is null");
        }
        
        if (www.error != null) {
        } else {
			if (!Directory.Exists(expPath + "/"+ platformPath))
					{
						Directory.CreateDirectory(expPath + "/"+ platformPath+"/");
					}
			
			byte[] fileBytes = www.bytes;
			
				File.WriteAllBytes(expPath + "/"+ platformPath+"/"+fileName, fileBytes);
						
        }
        
        BeginGame();
    }
	
	#endregion
}
