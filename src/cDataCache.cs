/*
 * Stores small values in Unity PlayerPrefs under a caller-chosen key. The value is wrapped in a
 * serializable holder, written by BinaryFormatter, passed through cXor with a mask built from the
 * device ID, the secret key and an optional per-instance key, and saved as Base64. The real byte
 * length goes into a second PlayerPrefs entry: a 1024-byte random block where the length sits at
 * the end of a chain of masked offsets. Each other saved key name is added to a list kept by a
 * second instance under KeyNameList, which CleanCache walks to remove everything. Reading reverses
 * these steps, and a decode that throws deletes the entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;


using System.Security.Cryptography;
using System.Security.Principal;

using UnityEngine;
using Samurai.Security;
using Samurai.Network;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai
{
	// ローカルセーブをサポートするクラス
	// このクラスは小さなデータ(例:直近ログイン日時情報)を扱うのに用いる
	public class cDataCache
	{

		#region	//------ [private or protected] --- [property] ------
		/// <summary>
		/// Size in bytes of the length record built by FromDataLengthBase64; every offset in it is
		/// at most 1016, so a 4-byte value at any offset fits.
		/// </summary>
		private const Int32 LengthDataSize = 1024;
		/// <summary>
		/// Number of offset hops written before the length value; FromDataLengthBase64 and
		/// ToDataLength must agree on this count.
		/// </summary>
		private const Int32 AddressSize = 8;
		//-----------------------------------------------------------
		private string m_keyName;
		/// <summary>
		/// Third string fed into getMask after the device ID and secret key, so data saved with one
		/// value decodes differently through an instance built with another; SerializeAsync also
		/// hands it to its keySaveCallback.
		/// </summary>
		private string m_uniqueSecretKey = string.Empty;
		#endregion


		#region //------ [constructor & destructor] -----------------
		#region	//------ [public] functions ------------------------
		// コンストラクタ
		// \param [in] keyName キー名
		public cDataCache(
			string keyName
			,string uniqueSecretKey = "" )
		{
			// Only stores the names; nothing is read from or written to PlayerPrefs until a load
			// or save method runs.
			m_keyName = keyName;
			m_uniqueSecretKey = uniqueSecretKey;
		}
		#endregion / public
		#endregion / constructor & destructor



		#region //------ [public] methods --------------------------

		/// <summary>
		/// Lengths in characters used by MakeKey and MakeIV.
		/// </summary>
		private static readonly Int32	KeyLength = 16;
		private static readonly Int32	IVLength = 16;
		/// <summary>
		/// PlayerPrefs key of the instance that holds the list of all other saved key names; an
		/// instance built with this key uses fixed mask strings in getMask and skips the key-list
		/// update in Serialize.
		/// </summary>
		private static readonly string	KeyNameList = "aaf9ff923c818e3151895f91f0ef4ead";
		
		#region //----- [private] methods --------------------
		// アレイのコピー
		// \param [int] src コピー元
		// \param [int] srcOfs コピー元のoffset
		// \param [out] dst コピー先
		// \param [int] dstOfs コピー先のoffset
		// \param [int] count バイト数
		private void ArrayCopy(System.Array src, int srcOfs, System.Array dst, int dstOfs, int count)
		{
			// Checks that both arrays have count elements after their offsets before Array.Copy,
			// throwing ArgumentException with the values; e.g. a 1024-byte destination at offset
			// 1022 with count 4 fails the count check.
			int srcLength = src.Length;
			int dstLength = dst.Length;
			int srcAfterLength = srcLength - srcOfs;
			int dstAfterLength = dstLength - dstOfs;
			int srcAfterLength2 = srcAfterLength - count;
			int dstAfterLength2 = dstAfterLength - count;
			
			if (srcAfterLength < 0) {
				throw new ArgumentException( "src length or src offset : " + src.Length + ", " + srcOfs );
			}
			if (dstAfterLength < 0) {
				throw new ArgumentException( "dst length or dst offset : " + dst.Length + ", " + dstOfs );
			}
			if (srcAfterLength2 < 0 || dstAfterLength2 < 0) {
				throw new ArgumentException( "count failure : " + count );
			}
			Array.Copy(src, srcOfs, dst, dstOfs, count);
		}
		#endregion / private
		
		//マスク生成
		private uint[] getMask(out uint lastMask, string _uniqueID=null, string _uniqueKey=null)
		{
			// Builds the mask words: the low byte of each character is ORed into an accumulator at
			// a shift that grows by 4 bits per character, so neighbouring characters overlap and
			// each run of 8 characters yields one uint. For "ab", 'a' (0x61) at shift 0 and 'b'
			// (0x62) at shift 4 give 0x661. At shift 28 the top 4 bits fall off, the shift carries
			// across the three strings, and characters after the last full run of 8 are dropped.
			try {
				// The key-list instance always uses the two fixed strings below, whatever is
				// passed in, so its contents do not depend on the network manager; other instances
				// fall back to its DeviceID and SecretKey when no value is given.
				if(isKeyNameList) {
					_uniqueID		= "adf04bafbbee0bed921b2d11b97d98ec";
					_uniqueKey		= "834f40052631bcfe51f9cce8a1f1158a";
				}
				else {
					_uniqueID		= _uniqueID!=null ? _uniqueID : cNetworkManager.GetInstance().DeviceID;
					_uniqueKey		= _uniqueKey!=null ? _uniqueKey : cNetworkManager.GetInstance().SecretKey;
				}
				List<UInt32> lstMask = new List<UInt32>();
				int shift_count = 0;
				UInt32 mask = 0;
				foreach (string src in new string[]{_uniqueID, _uniqueKey, m_uniqueSecretKey}) {
	                foreach (Char c in src) {
						byte shift = (byte)c;
	                    mask = mask | ((UInt32)shift << shift_count);
	                    shift_count += 4;
	                    if(shift_count >= 32) {
	                        lstMask.Add(mask);
	                        mask = 0;
	                        shift_count = 0;
	                    }
	                }
				}
				
				// lastMask ends as the XOR of all words (taking the first word as is equals XOR
				// from zero) and masks the offsets and length in the length record; with no full
				// word it stays 0.
				lastMask = 0;
				foreach (var m in lstMask) {
					if(lastMask == 0) {
						lastMask = m;
					}
					else {
						lastMask = lastMask ^ m;
					}
				}
				return lstMask.ToArray();
			}
			catch (Exception) {
				// Any failure, such as a null string in the loop, gives a null mask, which
				// Serialize and Deserialize treat as failure.
				lastMask = 0;
				return null;
			}
		}

		
		//キーIV生成
		private byte[] MakeKey( string input ) {
			// Pads with '0' to 16 characters and cuts to 16, so "abc" becomes "abc0000000000000";
			// the result is 16 UTF-8 bytes only when those characters are ASCII.
			string key = input.PadRight(KeyLength, '0').Substring(0, KeyLength);
			return Encoding.UTF8.GetBytes( key );
		}
		private byte[] MakeIV( string input ) {
			string iv  = input.PadRight(IVLength, '0' ).Substring( 0, IVLength );
			return Encoding.UTF8.GetBytes( iv );
		}
		private bool isKeyNameList
		{
			get {
				return KeyNameList==m_keyName;
			}
		}
		private static string GetLengthName(string n)
		{
			// A key's length record lives under the cMd5 result of the key name plus "_length";
			// CleanCache calls this static form with names from the key list.
			cMd5 md5		= new cMd5(n+"_length");
			return md5.get();
		}
		private string LengthName
		{
			get {
				return GetLengthName(m_keyName);
			}
		}
		
		private string FromDataLengthBase64(int length, uint lastMask)
		{
			try {
				// The length and every offset are stored XORed with lastMask, so ToDataLength
				// needs the same mask to follow the chain.
				byte[] lenPart = BitConverter.GetBytes(length ^ (int)lastMask);
				byte[] base64 = new byte[LengthDataSize];
				
				// Everything outside the eight offsets and the length is random filler with byte
				// values 0 to 254.
				System.Random random = new System.Random();
				for(int i = 0; i < base64.Length; i++) {
					base64[i] = (byte)random.Next(0,255);
				}
				
				List<int> lstPos = new List<int>();
				int index = 0;
				for(int i = 0; i < AddressSize; i++) {
					bool hasDuplicate = false;
					// Offsets are distinct multiples of 4 from 4 to 1016, so no 4-byte slot
					// overlaps another or the first slot at 0; a repeated draw is retried by
					// stepping i back.
					int pos = (byte)random.Next(1,255) * 4;
					foreach(int prv in lstPos) {
						if(prv == pos) {
							hasDuplicate = true;
							break;
						}
					}
					if(hasDuplicate) {
						i--;
						continue;
					}
					byte[] addressPart = BitConverter.GetBytes(pos ^ (int)lastMask);
					// The first offset goes at position 0 and each later one at the previous
					// offset, forming a chain; e.g. offsets 40 then 8 put 40^mask at 0 and 8^mask
					// at 40, and after the eighth hop the length goes at the last offset.
					if(lstPos.Count == 0) {
						Array.Copy(addressPart, base64, addressPart.Length);
					}
					else {
						ArrayCopy(addressPart, 0, base64, index, addressPart.Length);
					}
					
					lstPos.Add(pos);
					index = pos;
					
				}
				ArrayCopy(lenPart, 0, base64, index, lenPart.Length);
				return Convert.ToBase64String(base64);
			}
			catch(Exception exception) {
				throw exception;
			}
		}
		private int ToDataLength(string base64, uint lastMask)
		{
			try {
				// Follows the same chain: start at 0, read 4 bytes and unmask them to get the next
				// offset, eight times, then read and unmask the length at the last offset; an
				// offset outside the block makes ArrayCopy throw.
				byte[] bytes = Convert.FromBase64String(base64);
				
				byte[] lenPart = new byte[4];
				int index = 0;
				for(int i = 0; i < AddressSize; i++) {
					ArrayCopy(bytes, index, lenPart, 0, lenPart.Length);
					index = BitConverter.ToInt32(lenPart, 0) ^ (int)lastMask;
				}
				ArrayCopy(bytes, index, lenPart, 0, lenPart.Length);
				
				
				return BitConverter.ToInt32(lenPart, 0) ^ (int)lastMask;
			}
			catch(Exception exception) {
				throw exception;
			}
		}

		
		//テキスト保存
		public bool SaveText(string text)
		{
			try {
				// Wraps the single string in cStringArray, so both LoadText and LoadTextList can
				// read it back.
				cStringArray sArray = new cStringArray();
				sArray.arr = new string[]{text};

				return Serialize(sArray);
			}
			catch(Exception exception) {
				Debug.LogException(exception);
				return false;
			}
		}
		
		//テキスト読み込み
		public string LoadText()
		{
			try {
				if(Exists()) {
					try {
						// Deserialize gives null after a zero length record or a failed decode
						// (both delete the entry) or a failed mask; this method then returns
						// string.Empty, while a missing key or a thrown exception gives null.
						cStringArray lSArray = Deserialize<cStringArray>();
						if(lSArray==null) {
							return string.Empty;
						}
						
						// An empty stored array makes arr[0] throw, which is logged and ends in
						// null.
						return lSArray.arr[0];
					}
					catch(Exception exception) {
						Debug.LogException(exception);
					}
				}
				return null;
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
			return null;
		}
		
		//バイナリーの保存
		public bool SaveBinary(byte[] bytes)
		{
			try {
				// Stored as cByteArray; reading it through a text method fails the cast in
				// Deserialize, which deletes the entry.
				cByteArray byteArray = new cByteArray();
				byteArray.arr = bytes;

				return Serialize(byteArray);
			}
			catch(Exception exception) {
				Debug.LogException(exception);
				return false;
			}
		}

		//バイナリーの読み込み
		public byte[] LoadBinary()
		{
			try {
				if(Exists()) {
					try {
						cByteArray byteArray = Deserialize<cByteArray>();
						if(byteArray==null) {
							return null;
						}
						
						return byteArray.arr;
					}
					catch(Exception exception) {
						Debug.LogException(exception);
					}
				}
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
			return null;
		}
		

		
		//テキスト保存
		public bool SaveTextList(string[] text)
		{
			try {
				cStringArray sArray = new cStringArray();
				sArray.arr = text;

				return Serialize(sArray);
			}
			catch(Exception exception) {
				Debug.LogException(exception);
				return false;
			}
		}
		
		//テキスト読み込み
		public string[] LoadTextList()
		{
			// Reads both PlayerPrefs strings now and passes them on; the overload also lets
			// SerializeAsync decode strings read earlier, with IDs captured on the calling thread.
			return LoadTextList( Exists(), GetData() );
		}

		//テキスト読み込み
		private string[] LoadTextList(bool hasKey, string[] data, string uniqueID=null, string uniqueKey=null)
		{
			try {
				// hasKey tells whether the data key existed when data was read; without it nothing
				// is decoded and null is returned.
				if(hasKey) {
					try {
						cStringArray lSArray = Deserialize<cStringArray>(data,uniqueID,uniqueKey);
						if(lSArray==null) {
							return null;
						}
						
						return lSArray.arr;
					}
					catch(Exception exception) {
						Debug.LogException(exception);
					}
				}
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
			return null;
		}
		

		
		
		//シリアライズ
		public bool Serialize<T>(T obj) where T : class
		{
			try {
				uint lastMask = 0;
				// A null mask aborts before anything is written.
				uint[] mask = getMask(out lastMask);
				if(mask==null) {
					return false;
				}
				
				
				cXor xor = new cXor(mask);
				IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				using(MemoryStream memoryStream = new MemoryStream()) {

					formatter.Serialize(memoryStream, obj);
					//書きだされたバイナリーを暗号化

					byte[] bytes = memoryStream.GetBuffer();

					// GetBuffer returns the stream's whole internal buffer, which can be longer
					// than the written data; all of it is transformed and stored, and the true
					// length, memoryStream.Length, goes into the length record so Deserialize can
					// cut it back.
					bytes = xor.process(bytes, bytes.Length);

					//書きだされたバイナリーをBASE64文字列にコード変換して保存
					string encryptStr = Convert.ToBase64String(bytes);
					if(encryptStr==null) {
						Debug.LogException(new Exception("base 64 generated failed!"));
						return false;
					}



					string encryptStrLen = FromDataLengthBase64((int)memoryStream.Length, lastMask);
					if(encryptStrLen==null) {
						Debug.LogException(new Exception("base 64 len generated failed!"));
						return false;
					}
					else if(encryptStrLen==string.Empty) {
						Debug.LogException(new Exception("base 64 len generated failed!"));
						return false;
					}

					// The data and its length record are written as a pair; every read needs both.
					PlayerPrefs.SetString(m_keyName, encryptStr);
					PlayerPrefs.SetString(LengthName, encryptStrLen);

					//キーを保存する
					if(!isKeyNameList) {
						//キーリストを保持している情報を取得する
						cDataCache	keyCache = new cDataCache(KeyNameList);
						// For ordinary keys, the key name is merged without duplicates into the
						// list held under KeyNameList; saving that list goes back through
						// Serialize on the key-list instance, which skips this step, so the
						// recursion stops after one level.
						string[] keyArray = keyCache.LoadTextList();
						List<string> newList = new List<string>();
						//キーリストが存在したらリストに保存する
						if(keyArray!=null) {
							foreach(var key in keyArray) {
								newList.Add(key);
							}
						}
						//入力対象のキーをリストから検索する
						bool hasKey = false;
						foreach(var key in newList) {
							if(key==m_keyName) {
								hasKey = true;
								break;
							}
						}
						//入力対象のキーが存在しなかった場合はリストに保存キーを保存する
						if(!hasKey) {
							newList.Add(m_keyName);
						}
						keyCache = null;
						//リストに保存
						keyCache = new cDataCache(KeyNameList);
						keyCache.SaveTextList(newList.ToArray());
						keyCache = null;
					}
				}
				return true;
			}
			catch( Exception exception ) {
				Debug.LogException( exception );
			}
			return false;
		}
		
		//シリアライズ非同期
		public void SerializeAsync<T>(T obj, System.Action<string> keySaveCallback) where T : class
		{
			// Runs the coroutine on cGameManager with a result callback that ignores the outcome.
			cGameManager.StartCoroutine(SerializeAsync(obj, (bool result)=>{}, keySaveCallback));
		}
		
		/// <summary>
		/// Serializing, masking and Base64 encoding run on one worker thread and the key-list merge
		/// on a second. The coroutine polls both each frame, then does every PlayerPrefs write
		/// itself. The device ID and secret key are read here first and passed into getMask, so the
		/// worker does not ask the network manager.
		/// </summary>
		IEnumerator SerializeAsync<T>(T obj, System.Action<bool> resultCallback, System.Action<string> keySaveCallback) where T : class
		{
			uint lastMask = 0;
			uint[] mask = null;
			
			bool exception			= false;
			string base64			= null;
			string base64len		= null;
			cThread thread2			= null;
			List<string> newList	= null;
			
			string uniqueID			= cNetworkManager.GetInstance().DeviceID;
			string uniqueKey		= cNetworkManager.GetInstance().SecretKey;
			
			
			cThread thread1 = cThread.Start(()=>
			{
				//マスク生成
				mask = getMask(out lastMask, uniqueID, uniqueKey);

				cXor xor = new cXor(mask);
				IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				using(MemoryStream memoryStream = new MemoryStream()) {

					formatter.Serialize(memoryStream, obj);
					byte[] bytes = memoryStream.GetBuffer();
					bytes = xor.process(bytes, bytes.Length);


					//書きだされたバイナリーをBASE64文字列にコード変換して保存
					base64 = Convert.ToBase64String(bytes);

					base64len = FromDataLengthBase64((int)memoryStream.Length, lastMask);
					if(base64len==null) {
						throw( new Exception("savedata broken!") );
					}
				}
				
				return;
			});
			
			// The key list's stored strings and existence flag are read here, before its worker
			// starts, so the worker only decodes strings.
			if(m_keyName!=KeyNameList) {
				//キーを保存する
				cDataCache	listCache	= new cDataCache(KeyNameList);
				string[] keyArray		= listCache.GetData();
				bool key				= listCache.Exists();
				newList = new List<string>();
				thread2 = cThread.Start(()=>
				{
					//キーリストを保持している情報を取得する
					string[] array = listCache.LoadTextList( key, keyArray, uniqueID, uniqueKey );

					//キーリストが存在したらリストに保存する
					if(array!=null) {
						foreach(var item in array) {
							newList.Add(item);
						}
					}
					//入力対象のキーをリストから検索する
					bool hasKey = false;
					foreach(var item in newList) {
						if(item==m_keyName) {
							hasKey = true;
							break;
						}
					}
					//入力対象のキーが存在しなかった場合はリストに保存キーを保存する
					if(!hasKey) {
						newList.Add(m_keyName);
					}
					
					return;
				});
				
			}
			// Yields one frame per loop until both workers report Done; errors are checked only
			// afterwards, thread1 first.
			while(!thread1.Done || !thread2.Done) {
				yield return null;
			}
			//エラーがあった場合
			if(thread1.Error!=null) {
				Debug.LogException(thread1.Error);
				resultCallback(false);
				yield break;
			}
			if(thread2.Error!=null) {
				Debug.LogException(thread2.Error);
				resultCallback(false);
				yield break;
			}
			// keySaveCallback gets the per-instance secret key before any data is written, even if
			// the writes below then fail.
			if(keySaveCallback!=null) {
				keySaveCallback(m_uniqueSecretKey);
			}


			try {
				PlayerPrefs.SetString(m_keyName, base64);
				PlayerPrefs.SetString(LengthName, base64len);
			}
			catch(Exception e) {
				Debug.LogException(e);
				exception	 = true;
			}
			if(exception) {
				resultCallback(false);
				yield break;
			}


			// newList stays null for the key-list instance itself, so the list is only rewritten
			// for other keys; SaveTextList here runs synchronously.
			if(newList!=null) {
				try {
					//リストに保存
					cDataCache	keyCache = null;
					keyCache = new cDataCache(KeyNameList);
					keyCache.SaveTextList(newList.ToArray());
					keyCache = null;
				}
				catch(Exception e) {
					Debug.LogException(e);
					exception	 = true;
				}
			}
			if(exception) {
				resultCallback(false);
				yield break;
			}
	
			resultCallback(true);
		}
		
		
		//データ取得
		private string[] GetData()
		{
			// Returns { data, length record }, each string.Empty when absent; Deserialize reads
			// them in this order.
			string lengthName = PlayerPrefs.GetString(LengthName, string.Empty);
			string encryptStr = PlayerPrefs.GetString(m_keyName, string.Empty);
			return new string[]{ encryptStr, lengthName };
		}

		//デシリアライズ
		public T Deserialize<T>() where T : class 
		{
			return Deserialize<T>( GetData() );
		}
		
		//デシリアライズ
		// \param [in] data データ
		private T Deserialize<T>(string[] data, string uniqueID=null, string uniqueKey=null) where T : class 
		{
			T result = null;
			try {
				uint lastMask = 0;
				// uniqueID and uniqueKey, when given, replace the network manager values; the
				// key-list instance ignores both.
				uint[] mask = getMask(out lastMask, uniqueID, uniqueKey);
				if(mask==null) {
					return null;
				}
				
				cXor xor = new cXor(mask);
				IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				
				using(MemoryStream memoryStream = new MemoryStream()) {
					try {
						string encryptStr =	data[0];
						string encryptStrLen =	data[1];
						int readLength = ToDataLength(encryptStrLen, lastMask);
						// A decoded length of 0 counts as no data: the entry is deleted and null
						// returned.
						if(readLength==0) {
							Delete();
							return null;
						}
						byte[] sourceBytes = Convert.FromBase64String(encryptStr);
						// The whole stored buffer is transformed back, but only readLength bytes
						// go into the stream, dropping the padding GetBuffer added at save time; a
						// readLength larger than the decoded bytes makes Write throw.
						sourceBytes = xor.process(sourceBytes, sourceBytes.Length);
						memoryStream.Write(sourceBytes, 0, readLength);
						memoryStream.Seek(0, SeekOrigin.Begin);
						// The cast throws if the stored object is another type, e.g. a cByteArray
						// read as cStringArray; like any failure here, this deletes the stored
						// entry.
						result = (T)formatter.Deserialize(memoryStream);
					}
					catch (Exception exception) {
						Debug.LogException(exception);
						Delete();
						result = null;
					}
				}

			}
			catch(Exception exception) {
				Debug.LogException(exception);
				Delete ();
				result = null;
			}
			return result;
		}
		
		//削除
		public void Delete()
		{
			try {
				// Removes the data and its length record only if the data key exists; a lone
				// length record is left in place.
				if( Exists() ) {
					PlayerPrefs.DeleteKey( m_keyName );
					PlayerPrefs.DeleteKey( LengthName );
				}
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
		}
		
		//存在判定
		public bool Exists()
		{
			// Checks only the data key, not the length record.
			return PlayerPrefs.HasKey(m_keyName);
		}
		

		// すべてのキャッシュを削除する
		public static void CleanCache()
		{
			try {
				cDataCache	listCache	= new cDataCache(KeyNameList);
				// Each name in the key list is removed together with its length record, then the
				// list key itself; if the list can't be loaded, only the list key is removed.
				string[] array = listCache.LoadTextList();
				if(array==null) {
					PlayerPrefs.DeleteKey(KeyNameList);
					return;
				}
				
				foreach(var list in array) {

					PlayerPrefs.DeleteKey( list );
					PlayerPrefs.DeleteKey( GetLengthName(list) );
				}
				PlayerPrefs.DeleteKey(KeyNameList);
			}
			catch(Exception exception) {
				Debug.LogException(exception);
			}
		}
		
		//データを強制的に保存する。
		public static void Save()
		{
			// Writes pending PlayerPrefs changes to storage now instead of waiting for the
			// application to quit.
			PlayerPrefs.Save();
		}
		#endregion / public methods
		
		/// <summary>
		/// BinaryFormatter needs [Serializable] types; these holders carry the arrays, and their
		/// type is checked by the cast in Deserialize.
		/// </summary>
		[Serializable]
		private class cStringArray
		{
			// StringArray
			public string[]	arr;
		}

		[Serializable]
		private class cByteArray
		{
			// ByteArray
			public byte[]	arr;
		}

	}
	
}
