/*
 * Packs data with Triple DES into one byte array that carries its own key, IV and original length,
 * and unpacks such arrays. Encryption3DES uses a freshly generated key and IV. It writes a header
 * of key length, key, IV length, IV and a four-byte little-endian length, masks every header byte
 * by XOR with a fixed byte, and puts the header before the ciphertext. Decryption3DES reverses
 * those steps in the same order and trims the decrypted bytes to the stored length.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.IO;

public class DataSecurity
{
	/// <summary>
	/// 3DESで暗号化
	/// 鍵情報が含まれる
	/// </summary>
	/// <param name="rawData">Raw data.</param>
	public static byte[] Encryption3DES( byte[] rawData )
	{
		// A new provider has a random key and IV, so each call gives a different result for the
		// same input.
		TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

		// 暗号化されたデータ
		MemoryStream enStream = new MemoryStream ();
		CryptoStream cryStream = new CryptoStream (enStream, des.CreateEncryptor (des.Key, des.IV), CryptoStreamMode.Write);
		cryStream.Write (rawData, 0, rawData.Length);
		cryStream.Close ();
		// ToArray is read after cryStream.Close, which writes the final padded block.
		byte[] encryptedData = enStream.ToArray ();
		enStream.Close ();

		// 鍵情報
		byte[] encryptedKeyBase = new byte[1
		                                   + des.Key.Length
		                                   + 1
		                                   + des.IV.Length
		                                   + 4
		                                   ];

		// With the provider's default 24-byte key and 8-byte IV, the header is 1+24+1+8+4 = 38
		// bytes. Each length is stored in a single byte.
		int cnt = 0;
		// Key
		encryptedKeyBase[cnt++] = (byte)des.Key.Length;
		for ( int i = 0; i < des.Key.Length; i++ )
		{
			encryptedKeyBase[cnt++] = des.Key[i];
		}
		// IV
		encryptedKeyBase[cnt++] = (byte)des.IV.Length;
		for ( int i = 0; i < des.IV.Length; i++ )
		{
			encryptedKeyBase[cnt++] = des.IV[i];
		}
		// rawDataサイズ
		encryptedKeyBase[cnt++] = (byte)( ( rawData.Length >> 0 ) & 0xFF );
		// Together with the line above, this stores the length low byte first: 300 (0x12C) becomes
		// 0x2C, 0x01, 0x00, 0x00.
		encryptedKeyBase[cnt++] = (byte)( ( rawData.Length >> 8 ) & 0xFF );
		encryptedKeyBase[cnt++] = (byte)( ( rawData.Length >> 16 ) & 0xFF );
		encryptedKeyBase[cnt++] = (byte)( ( rawData.Length >> 24 ) & 0xFF );

		// 作った鍵情報自体をXORで暗号化
		for (int i = 0; i < encryptedKeyBase.Length; i++) {
			encryptedKeyBase[i] ^= (byte)0x23;
		}

		// 合体
		byte[] allEncryptedData = new byte[ encryptedData.Length + encryptedKeyBase.Length];
		encryptedKeyBase.CopyTo (allEncryptedData, 0);
		encryptedData.CopyTo (allEncryptedData, encryptedKeyBase.Length);

		// クリア
		encryptedKeyBase = null;
		encryptedData = null;

		return allEncryptedData;
	}

	/// <summary>
	/// 鍵情報が含まれる
	/// </summary>
	public static byte[] Decryption3DES( byte[] encryptedData )
	{
		byte[]	keyData;				// 鍵
		byte[]	IvData;					// 初期ベクトル
		int		originalByteSize;		// 元のデータサイズ
		byte[]	data;					// 3DESで暗号化されたデータ

		/* ----- 暗号化された鍵情報を復号化 ----- */
		keyData = new byte[ encryptedData[0] ^ 0x23 ];
		// Each length byte is unmasked on its own before the header loop, because the header size
		// depends on both lengths.
		IvData = new byte[ encryptedData[1 + keyData.Length] ^ 0x23 ];
		// The header is unmasked inside the caller's array, so the passed array is changed. A
		// second call on the same array would read wrong lengths.
		for (int i = 0; i < (1 + keyData.Length + 1 + IvData.Length + 4); i++) {
			encryptedData[i] ^= 0x23;
		}
		int cnt = 1;
		for ( int i = 0; i < keyData.Length; i++ )
		{
			keyData[i] = encryptedData[cnt++];
		}
		// Skips the IV length byte, which was already read above.
		cnt++;
		for ( int i = 0; i < IvData.Length; i++ )
		{
			IvData[i] = encryptedData[cnt++];
		}
		// 戻す前のデータサイズ
		originalByteSize = encryptedData[cnt++];
		originalByteSize |= (encryptedData[cnt++] << 8);
		originalByteSize |= (encryptedData[cnt++] << 16);
		originalByteSize |= (encryptedData[cnt++] << 24);

		// 暗号化データをコピー
		data = new byte[encryptedData.Length - (1 + keyData.Length + 1 + IvData.Length + 4)];
		for ( int i = 0; i < data.Length; i++ )
		{
			data[i] = encryptedData[cnt++];
		}


		/* ----- 取り出した鍵を使って3DES復号化 ----- */
		TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider ();
		des.Key = keyData;
		des.IV = IvData;

		MemoryStream deStream = new MemoryStream (data);
		CryptoStream cryStream = new CryptoStream (deStream, des.CreateDecryptor (des.Key, des.IV), CryptoStreamMode.Read);
		// Sized to the ciphertext, which is never shorter than the plaintext, and trimmed to
		// originalByteSize below. ReadAtLeast with false stops at the end of the stream without
		// throwing.
		byte[] decryptedTmp = new byte[data.Length];
		cryStream.ReadAtLeast (decryptedTmp, decryptedTmp.Length, false);	// .NET の CryptoStream は1回の Read で全部を返さない
		cryStream.Close ();
		deStream.Close ();

		// 戻す前の正確なサイズにして解放
		byte[] decryptedData = new byte[originalByteSize];
		Array.Copy(decryptedTmp, 0, decryptedData, 0, originalByteSize);

		// 解放
		keyData = null;
		IvData = null;
		data = null;
		decryptedTmp = null;

		return decryptedData;
	}
}
