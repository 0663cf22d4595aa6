/*
 * Shows a leaderboard result card filled by FillData with position, name, score and avatar. Close
 * removes the view. Share captures the part of the screen around its centre that matches the share
 * background sprite, saves it as a PNG and hands the file to the platform share call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LeaderboardShareView : UIView {
	public GameObject closeButton;
	public GameObject shareButton;
	public Text positionText;
	public Text nameText;
	public Text scoreText;
	public Image avatarImage;
	public Sprite shareBgSprite;
	// Use this for initialization
	void Start () {
		ButtonClickHelper.AddClickEvent (closeButton, OnCloseClick);
		ButtonClickHelper.AddClickEvent (shareButton, OnShareClick);
	}
	
	void OnCloseClick(GameObject go){
		RemoveFromSuperview ();
	}

	void OnShareClick(GameObject go){
		StartCoroutine (GetScreenTexture());
		Analysis.LogClickShareInLeaderBoardShareDlgEvent (ArchiveManager.leaderboardPosition);
	}

	public void FillData(int position,int score,Sprite avatar,string name){
		positionText.text = position.ToString ();
		nameText.text = name;
		scoreText.text = score.ToString ();
		avatarImage.sprite = avatar;
	}

	IEnumerator GetScreenTexture(){
		// Waits for end of frame so ReadPixels reads the finished frame.
		yield return new WaitForEndOfFrame ();
		int baseScreenWidth = 750;
		int baseScreenHeight = 1334;

		int realWidth = 0;
		int realHeight = 0;
		// Sprite size is scaled by screen width over a 750 base. On a 1080-wide screen the scale
		// is 1.44, so a 600x900 sprite gives an 864x1296 capture centred on screen.
		float scale = Screen.width / (float)baseScreenWidth;
		realHeight = (int)(shareBgSprite.rect.height*scale);
		realWidth = (int)(shareBgSprite.rect.width*scale);
		float originalX = Screen.width/2f - realWidth/2;
		float originalY = Screen.height/2f- realHeight/2;

		Texture2D t = new Texture2D (realWidth, realHeight, TextureFormat.RGB24, true);
		t.ReadPixels (new Rect (originalX, originalY, realWidth, realHeight), 0, 0, false);
		t.Apply ();
		byte[] byt = t.EncodeToPNG ();
		Destroy (t);

		// The file is named by Time.time under persistent data.
		string path = Application.persistentDataPath + "/" + Time.time + ".png";
		System.IO.File.WriteAllBytes(path, byt);
		AppUtils.Instance.SharePic (path, result=>{
			if(result){
				Analysis.LogShareInLeaderBoardSuccessEvent(ArchiveManager.leaderboardPosition);
			}
		});
	}
}
