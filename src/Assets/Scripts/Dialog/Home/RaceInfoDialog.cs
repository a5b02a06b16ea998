using UnityEngine;

/// <summary>イベント情報表示ダイアログ</summary>
public class RaceInfoDialog : MonoBehaviour {

}
