/*
 * Shows a number with digit sprites plus optional header and footer sprites, and centres them.
 * ChangeSprite writes digits ones-first into m_NumSpriteObj, so index 0 holds the ones digit, and
 * hides unused slots. Centering then lays out the active header, digit and footer sprites left to
 * right, walking the digits from the highest index so the most significant digit comes first.
 */
using UnityEngine;

/// <summary>
/// レースの数字表示
/// </summary>
public class RaceNumSprite : MonoBehaviour
{
    /// <summary>頭のスプライトオブジェクト</summary>
    public GameObject[] m_HeaderSpriteObj;
    /// <summary>数字のスプライトオブジェクト</summary>
    public GameObject[] m_NumSpriteObj;
    /// <summary>後ろのスプライトオブジェクト</summary>
    public GameObject[] m_FooterSpriteObj;
    /// <summary>数字間隔</summary>
    public float m_NumSpace;

    /// <summary>制御桁数</summary>
    private int m_Digit;

    /// <summary>
    /// 数字をセット
    /// </summary>
    public void SetNum( int num, string spriteName )
    {
        // Every overload passes m_NumSpriteObj; without isDrawZero, leading zeros are not drawn.
        ChangeSprite( m_NumSpriteObj, num, spriteName, string.Empty, false );
    }

    /// <summary>
    /// 数字をセット(名前追加付き)
    /// </summary>
    public void SetNum( int num, string spriteName, string addName )
    {
        ChangeSprite( m_NumSpriteObj, num, spriteName, addName, false );
    }

    /// <summary>
    /// 数字をセット(0描画の有無設定付き)
    /// </summary>
    public void SetNum(int num, string spriteName, bool isDrawZero)
    {
        // With isDrawZero true, the loop stops only when the slots run out, so every slot shows a
        // digit; e.g. 7 with three slots shows 0, 0, 7.
        ChangeSprite(m_NumSpriteObj, num, spriteName, string.Empty, isDrawZero);
    }

    //指定したスプライトを数字に合わせて動的に変更する
    void ChangeSprite( GameObject[] spriteObj, int num, string spriteName, string addName, bool isDrawZero )
    {
        //スプライトの必要数がない場合は何もしない
        if( spriteObj.Length <= 0 ){ return; }

        //桁数の初期化
        m_Digit = 0;

        //表示する数字の桁数確認処理
        //この処理でm_Digitが決まる
        do
        {
            //1の位を取る
            int ones_digit = num % 10;

            //描画許可オブジェクトの実施
            spriteObj[m_Digit].SetActive( true );

            //表示する数字で値・描画許可のスプライトを変更する
            spriteObj[m_Digit].GetComponent<UISprite>().spriteName = spriteName + ones_digit.ToString() + addName;
            // Sprite names are spriteName, then the digit, then addName. For example, num 305 with
            // prefix "emo_rank_" and no suffix gives slot 0 "emo_rank_5", slot 1 "emo_rank_0" and
            // slot 2 "emo_rank_3". A num of 0 still fills slot 0 because the body runs before the
            // test.
            spriteObj[m_Digit].GetComponent<UISprite>().MakePixelPerfect();

            //桁数繰り上げ
            m_Digit++;

            //値から次の1の位の数を削除
            //1の位にしていた1桁分の数を削ることで次の桁数の値を1の位にさせる
            num /= 10;

            //保持している数以上の値の場合はループ抜け
            if( m_Digit >= m_NumSpriteObj.Length )
            {
                // Digits beyond the slot count are dropped: 1234 in three slots shows only 234.
                break;
            }
        //値が0になった時点で終了する。または描画を0もさせたいならループし続ける
        } while ( ( num != 0 ) || ( isDrawZero == true ) );

        //残り桁数更新
        //必要ない描画オブジェクトの描画を切る
        for( int i = m_Digit; i < m_NumSpriteObj.Length; i++ )
        {
            // m_Digit now counts the filled slots; the rest are hidden so digits from a longer
            // earlier number don't linger.
            spriteObj[i].SetActive( false );
        }
    }

    /// <summary>
    /// スプライトをセンタリング
    /// </summary>
    public void Centering()
    {
        // 頭部分開始位置
        float headWidthBegin = 0f;
        // 全体幅
        float footerWidth = 0f;

        // 全体の幅を求める
        for( int i = 0; i < m_HeaderSpriteObj.Length; i++ )
        {
            if( m_HeaderSpriteObj[i].activeSelf )
            {
                // Header and footer sprites add their localScale.x as width, while each active
                // digit adds the fixed m_NumSpace.
                footerWidth += m_HeaderSpriteObj[i].transform.localScale.x;
            }
        }

        for( int i = m_NumSpriteObj.Length - 1; i >= 0; i-- )
        {
            if( m_NumSpriteObj[i].activeSelf )
            {
                footerWidth += m_NumSpace;
            }
        }

        for( int i = 0; i < m_FooterSpriteObj.Length; i++ )
        {
            if( m_FooterSpriteObj[i].activeSelf )
            {
                footerWidth += m_FooterSpriteObj[i].transform.localScale.x;
            }
        }

        // 半分にして-1XZ座標で半分動かして+2XZ座標で元の位置までもどすと過不足なく動かせる
        footerWidth *= 0.5f;

        // 開始位置の分引いて中心を通る位置にしておく
        headWidthBegin -= footerWidth;

        // 今の最初の位置に設定する
        for( int i = 0; i < m_HeaderSpriteObj.Length; i++ )
        {
            if( m_HeaderSpriteObj[i].activeSelf )
            {
                Vector3 vec = m_HeaderSpriteObj[i].transform.localPosition;
                vec.x = headWidthBegin;
                m_HeaderSpriteObj[i].transform.localPosition = vec;
                headWidthBegin += m_HeaderSpriteObj[i].transform.localScale.x;
            }
        }

        // Walking from the highest index puts the most significant digit leftmost. For example,
        // header width 20 and two digits with m_NumSpace 10 give a total of 40 and a start of -20,
        // so the header goes at -20, the tens digit at 0 and the ones digit at 10.
        for( int i = m_NumSpriteObj.Length - 1; i >= 0; i-- )
        {
            if( m_NumSpriteObj[i].activeSelf )
            {
                Vector3 vec = m_NumSpriteObj[i].transform.localPosition;
                vec.x = headWidthBegin;
                m_NumSpriteObj[i].transform.localPosition = vec;
                headWidthBegin += m_NumSpace;
            }
        }

        for( int i = 0; i < m_FooterSpriteObj.Length; i++ )
        {
            if( m_FooterSpriteObj[i].activeSelf )
            {
                Vector3 vec = m_FooterSpriteObj[i].transform.localPosition;
                vec.x = headWidthBegin;
                m_FooterSpriteObj[i].transform.localPosition = vec;
                headWidthBegin += m_FooterSpriteObj[i].transform.localScale.x;
            }
        }
    }
}
