/*
 * Static helpers. They read text from Resources, turn PNG or JPG bytes or files into textures and
 * sprites, and encrypt and decrypt strings with AES using a password-derived key. They also
 * convert between strings, UTF-8 bytes and Base64. A string encrypted here can be decrypted only
 * with the same salt and key strings, because both directions derive the same key and IV from
 * them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SOLVITIX
{
    public static class Util
    {
        /// <summary>
        /// Copies the text and then unloads the asset. A name with no asset leaves textAsset null,
        /// and the next line throws.
        /// </summary>
        public static string LoadTextAsset(string _filename)
        {
            TextAsset textAsset = Resources.Load(_filename, typeof(TextAsset)) as TextAsset;
            string text = textAsset.text;
            Resources.UnloadAsset(textAsset);
            return text;
        }

        /// <summary>
        /// Pivots are normalized, with (0,0) at the bottom left and (1,1) at the top right. Custom
        /// and any other value fall back to (0,0).
        /// </summary>
        public static Vector2 GetPivot(SpriteAlignment _align)
        {
            if (_align == SpriteAlignment.Center) return new Vector2(0.5f, 0.5f);
            if (_align == SpriteAlignment.TopLeft) return new Vector2(0f, 1f);
            if (_align == SpriteAlignment.TopCenter) return new Vector2(0.5f, 1f);
            if (_align == SpriteAlignment.TopRight) return new Vector2(1f, 1f);
            if (_align == SpriteAlignment.LeftCenter) return new Vector2(0f, 0.5f);
            if (_align == SpriteAlignment.RightCenter) return new Vector2(1f, 0.5f);
            if (_align == SpriteAlignment.BottomLeft) return new Vector2(0f, 0f);
            if (_align == SpriteAlignment.BottomCenter) return new Vector2(0.5f, 0f);
            if (_align == SpriteAlignment.BottomRight) return new Vector2(1f, 0f);
            return Vector2.zero;
        }

        public static Texture2D LoadTexture2D(byte[] _src, TextureFormat _format)
        {
            if (_src == null)
            {
                return null;
            }
            // The 2x2 size only serves as a starting point, because LoadImage resizes the texture
            // to the decoded image. Clamp stops edge pixels from wrapping around. Apply with true
            // discards the CPU copy, so the texture is no longer readable afterwards.
            Texture2D texture = new Texture2D(2, 2, _format, false);
            texture.LoadImage(_src);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            texture.Apply(false, true);
            return texture;
        }

        /// <summary>
        /// Returns null when the file does not exist. Otherwise it uses the same texture settings
        /// as the byte overload.
        /// </summary>
        public static Texture2D LoadTexture2D(string _filepath, TextureFormat _format)
        {
            if (!File.Exists(_filepath))
            {
                return null;
            }
            byte[] src = File.ReadAllBytes(_filepath);
            Texture2D texture = new Texture2D(2, 2, _format, false);
            texture.LoadImage(src);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            texture.Apply(false, true);
            return texture;
        }

        /// <summary>
        /// Uses 100 pixels per unit, so a 200x100 texture becomes a sprite 2 by 1 world units. A
        /// null texture gives null.
        /// </summary>
        public static Sprite LoadSprite(Texture2D _tex, SpriteAlignment _align = SpriteAlignment.Center)
        {
            if (_tex != null)
            {
                return Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), GetPivot(_align), 100f);
            }
            return null;
        }

        /// <summary>
        /// Null bytes give a null texture, and a null texture gives a null sprite.
        /// </summary>
        public static Sprite LoadSprite(byte[] _src, TextureFormat _format, SpriteAlignment _align = SpriteAlignment.Center)
        {
            Texture2D texture = LoadTexture2D(_src, _format);
            return LoadSprite(texture, _align);
        }

        public static Sprite LoadSprite(string _filepath, TextureFormat _format, SpriteAlignment _align = SpriteAlignment.Center)
        {
            Texture2D texture = LoadTexture2D(_filepath, _format);
            return LoadSprite(texture, _align);
        }

        /// <summary>
        /// The input is encoded as UTF-16 and the salt as ASCII. Rfc2898DeriveBytes requires a salt
        /// of at least 8 bytes. Its first 32 bytes become the AES-256 key and the next 16 become
        /// the IV, taken from the same stream. The defaults are CBC mode and PKCS7 padding.
        /// FlushFinalBlock writes the padded last block before the bytes are read out, and the
        /// result is returned as Base64.
        /// </summary>
        public static string AESEncrypt256(string _input, string _salt, string _key)
        {
            string text = string.Empty;

            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                byte[] src = Encoding.Unicode.GetBytes(_input);
                byte[] saltBytes = Encoding.ASCII.GetBytes(_salt);
                Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(_key, saltBytes);
                ICryptoTransform cryptoTransform = aesAlg.CreateEncryptor(rfc2898DeriveBytes.GetBytes(32), rfc2898DeriveBytes.GetBytes(16));

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(src, 0, src.Length);
                        cryptoStream.FlushFinalBlock();
                        byte[] dest = memoryStream.ToArray();
                        text = Convert.ToBase64String(dest);
                        cryptoStream.Close();
                    }
                    memoryStream.Close();
                }
            }
            return text;
        }

        /// <summary>
        /// Mirrors AESEncrypt256 with the same derivation. The output buffer is the size of the
        /// ciphertext, which is large enough because padding makes the plaintext shorter. Only the
        /// decrypted byte count is decoded as UTF-16.
        /// </summary>
        public static string AESDecrypt256(string _input, string _salt, string _key)
        {
            string text = string.Empty;

            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                byte[] src = Convert.FromBase64String(_input);
                byte[] saltBytes = Encoding.ASCII.GetBytes(_salt);
                Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(_key, saltBytes);
                ICryptoTransform cryptoTransform = aesAlg.CreateDecryptor(rfc2898DeriveBytes.GetBytes(32), rfc2898DeriveBytes.GetBytes(16));

                using (MemoryStream memoryStream = new MemoryStream(src))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
                    {
                        byte[] dest = new byte[src.Length];
                        int decryptedCnt = cryptoStream.Read(dest, 0, dest.Length);
                        text = Encoding.Unicode.GetString(dest, 0, decryptedCnt);
                        cryptoStream.Close();
                    }
                    memoryStream.Close();
                }
            }
            return text;
        }

        /// <summary>
        /// This uses UTF-8, unlike the AES helpers, which use UTF-16, so the two kinds of output
        /// cannot be mixed.
        /// </summary>
        public static string Base64Encoding(string _str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(_str);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Throws FormatException when the input is not valid Base64.
        /// </summary>
        public static string Base64Decoding(string _str)
        {
            byte[] bytes = Convert.FromBase64String(_str);
            return Encoding.UTF8.GetString(bytes);
        }

        public static string BytesToStr(byte[] _arr)
        {
            return Encoding.UTF8.GetString(_arr);
        }

        public static byte[] StrToBytes(string _str)
        {
            return Encoding.UTF8.GetBytes(_str);
        }

        public static void Exit()
        {
            Application.Quit();
        }
    }
}
