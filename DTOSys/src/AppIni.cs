using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
namespace DTOSys {
    /// <summary>
    /// Application settings: the registration check that must pass before an application works,
    /// and the encoding of secrets kept in its data files.
    /// </summary>
    public class AppIni {
        public string buyurl = "";
        public string Message = "";
        // Asks the user for the registration key; gets the purchase link, returns the key or null.
        public Func<string, string> InputKeyFunc { get; set; }
        public virtual string GetAppName() {
            return (Assembly.GetEntryAssembly()?.GetName().Name) ?? "DTO";
        }
        // True when the application is registered. The key is asked for through InputKeyFunc.
        public bool ReadData() {
            Message = "";
            string key = InputKeyFunc == null ? null : InputKeyFunc(buyurl);
            if (LicenceCheck.IsValid(GetAppName(), key)) return true;
            Message = dto.Translate("The registration key is not valid. You can buy one at ", "Регистрационный ключ неверен. Купить его можно здесь: ") + buyurl;
            return false;
        }
        #region secrets
        private byte[] Key() {
            return SHA256.HashData(Encoding.UTF8.GetBytes("DTOSys.AppIni/" + GetAppName()));
        }
        public string Encode(string s) {
            using (Aes aes = Aes.Create()) {
                aes.Key = Key();
                byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(s ?? ""), aes.IV);
                byte[] all = new byte[aes.IV.Length + data.Length];
                aes.IV.CopyTo(all, 0);
                data.CopyTo(all, aes.IV.Length);
                return Convert.ToBase64String(all);
            }
        }
        // Inverse of Encode; a text that Encode did not write comes back unchanged.
        public string Decode(string s) {
            try {
                byte[] all = Convert.FromBase64String(s);
                using (Aes aes = Aes.Create()) {
                    aes.Key = Key();
                    byte[] iv = all[..16];
                    return Encoding.UTF8.GetString(aes.DecryptCbc(all[16..], iv));
                }
            } catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException) {
                return s;
            }
        }
        #endregion
    }
}
