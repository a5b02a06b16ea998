/*
 * Number display built from digit sprites. Awake collects each child UISprite as a digit slot and
 * applies defaultValue. Setting Value stores the absolute value, clamped to fixDigit digits when
 * fixDigit is non-zero, records the sign and calls UpdateSprite. UpdateSprite adds or destroys
 * sprites to match the digit count, names them from spriteNames, lays them out by align and places
 * the unit and sign sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValueObject : MonoBehaviour {

    /// <summary>
    /// 位置決めに使うフラグ。
    /// </summary>
    public enum Align {
        CENTER,  //真ん中から
        LEFT,    //左から
        RIGHT,   //右から
    }

    //アライン
    public Align align;

    public UIAtlas atlas;

    private List<UISprite> spriteList = new List<UISprite>();

    /// <summary>
    /// 数値一つ一つのスプライトの名前
    /// </summary>
    public string[] spriteNames = new string[10];

    /// <summary>
    /// スプライトに表記する符号の名前
    /// </summary>
    public string[] signSpriteName = new string[2];

    /// <summary>
    /// 表示する絵の下地の符号ににスプライト
    /// </summary>
    public UISprite signSprite;

    /// <summary>
    /// 表示する絵の単位に使うスプライト
    /// </summary>
    public UISprite unitSprite;

    /// <summary>
    /// デフォルト値
    /// </summary>
    public int defaultValue;

    /// <summary>
    /// 深度値
    /// </summary>
    private int depth;
    public int Depth {
        get { return depth; }
        set {
            depth = value;
            mBaseDepth = value;
            foreach( var sprite in spriteList ) {
                sprite.depth = depth;
            }
        }
    }

    /// <summary>
    /// 値
    /// </summary>
    private int num_value;
    public int Value {
        get { return num_value; }
        set {
            // The rebuild is skipped only when both the magnitude and the sign are unchanged. For
            // example, 5 followed by -5 still updates because the sign differs.
            if( num_value == Mathf.Abs( value ) && mIsPlus == ( value >= 0 ) ) {
                return;
            }

            mIsPlus = ( value >= 0 );
            value = Mathf.Abs( value );

            if( fixDigit != 0 ) {
                    // Example: fixDigit 3 gives maxNum 999, so 1234 is shown as 999.
                    int maxNum = ( int )Mathf.Pow(10,fixDigit)-1;
                if( value > maxNum ) {
                    num_value = maxNum;
                }
                else {
                    num_value = value;
                }
            }
            else {
                num_value = value;
            }
            UpdateSprite();
        }
    }

    /// <summary>
    /// スコア表示をしめる横幅
    /// </summary>
    /// <returns></returns>
    public int GetWidth()
    {
        int width = 0;
        foreach( var sprite in spriteList ) {
            width += (int)sprite.transform.localScale.x;
        }

        if( unitSprite != null ) {
            width += (int)unitSprite.transform.localScale.x;
        }

        return width;
    }

    /// <summary>
    /// 固定桁数。0は指定なし。
    /// </summary>
    public int fixDigit;
    private bool mIsPlus;

    private int mBaseDepth;
    private UIWidget.Pivot mBasePivot;
    void Awake () {
        Initialize();
    }
	
    void Start () {
        
    }
	
    public void Initialize() {
        int childCount = this.transform.childCount;
        for( int i = 0; i < childCount; i++ ) {
            // The depth and pivot of the last child become the base for every digit.
            var sprite = this.transform.GetChild( i ).GetComponent<UISprite>();
            spriteList.Add( sprite );
            mBaseDepth = sprite.depth;
            mBasePivot = sprite.pivot;
        }
        // num_value starts at 0 and mIsPlus starts false, so a defaultValue of 0 counts as a sign
        // change and still triggers UpdateSprite.
        Value = defaultValue;
        }
	void Update () {}
    /// <summary>
    /// 外部から値を入れるときにはこれで
    /// </summary>
    /// <param name="v"></param>
    public void SetValue(int v) {
        Value = v;
    }

    /// <summary>
    /// 取得はこっち
    /// </summary>
    /// <returns></returns>
    public int GetValue() {
        return Value;
    }
    /// <summary>
    /// 渡した値の桁数を返す
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    private int GetDigit(int v) {
        int digit = 1;
        // Example: 0 gives 1 digit, 45 gives 2 digits and 1000 gives 4 digits.
        while( ( v = v / 10 ) != 0 ) {
            digit++;
        }

        return digit;
    }

    /// <summary>
    /// スコアをスプライトに適応させる
    /// </summary>
    public void UpdateSprite() {
        int value_digit = GetDigit(num_value);
        int sprite_digit = value_digit - spriteList.Count;

        if( sprite_digit > 0 ) {
            for( int i = 0 ; i < sprite_digit ; i++ ) {
                spriteList.Add( CreateDigit() );
            }
        }
        else if( sprite_digit < 0 ) {
            // Surplus sprites are destroyed from the front of the list, so the remaining sprites
            // keep their relative order.
            for( int i = 0 ; i < Mathf.Abs( sprite_digit ) ; i++ ) {
                var sprite = spriteList[ i ];
                NGUITools.Destroy( sprite.gameObject );
            }
            spriteList.RemoveRange( 0, Mathf.Abs( sprite_digit ) );
        }

        int tmp = num_value;

        int curNum;
        float stringWidth = 0f;
        for( int i = 1; i <= value_digit; i++ ) {
            // Digits are read from the least significant end. For 305, slot 0 gets 5, slot 1 gets
            // 0 and slot 2 gets 3.
            curNum = tmp - ( tmp / 10 ) * 10;
            spriteList[ i - 1 ].spriteName = spriteNames[ curNum ];
            spriteList[ i - 1 ].depth = mBaseDepth;
            spriteList[ i - 1 ].pivot = mBasePivot;
            spriteList[ i - 1 ].MakePixelPerfect();
            tmp = ( tmp - curNum ) / 10;
            stringWidth += spriteList[ i - 1 ].transform.localScale.x;
        }

        // offsetX is the right edge of the number. CENTER puts it at half the width, LEFT at the
        // full width so the digits span 0 to width, and RIGHT at zero so they span -width to 0.
        float offsetX = 0f;
        if( align == Align.CENTER ) {
            offsetX = stringWidth / 2;
        }
        else if( align == Align.LEFT ) {
            offsetX = stringWidth;
        }
        else if( align == Align.RIGHT ) {
            offsetX = 0f;
        }


        if( unitSprite ) {
            var unitPos = this.transform.localPosition;
            // The unit sprite is centred half its own width beyond the right edge, starting from
            // this object's localPosition.
            unitPos.x += offsetX + unitSprite.transform.localScale.x / 2;
            unitSprite.transform.localPosition = unitPos;
        }

        float posX = 0f;
        // Slot 0 (the ones digit) goes rightmost, and each later slot moves left by the previous
        // width. For example, three digits 20 wide with CENTER get centres at 20, 0 and -20.
        for( int i = 0; i < value_digit; i++ ) {
            posX = offsetX- spriteList[i].transform.localScale.x/2;
            spriteList[ i ].transform.localPosition = new Vector3( posX, 0, 0 );
            offsetX -= spriteList[ i ].transform.localScale.x;
        }

        if( signSprite ) {
            // signSpriteName[0] is used for zero and positive values, and signSpriteName[1] for
            // negative values.
            signSprite.spriteName = signSpriteName[ mIsPlus ? 0 : 1 ];
            signSprite.MakePixelPerfect();
        }
        }

    /// <summary>
    /// スプライトを作成
    /// </summary>
    /// <returns></returns>
    private UISprite CreateDigit() {
        var sprite = NGUITools.AddSprite( this.gameObject, atlas, spriteNames[ 0 ] );
        sprite.depth = this.depth;
        return sprite;
    }
}
