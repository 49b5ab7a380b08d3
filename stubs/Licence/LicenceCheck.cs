// STAND-IN: the maker's registration-key check can't be had. This replacement of its licence
// server refuses every key, so AppIni.ReadData() never passes. Compiled into DTOSys.
namespace DTOSys {
    internal static class LicenceCheck {
        internal static bool IsValid(string app, string key) {
            return false;
        }
    }
}
