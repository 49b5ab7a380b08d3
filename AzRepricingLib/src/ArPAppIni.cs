/*
 * Gives this application its own settings object, fixing its buy link and name.
 */
namespace AzRepricingLib
{
    public class ArPAppIni : DTOSys.AppIni
    {
        public ArPAppIni()
        {
            this.buyurl = "http://www.vendor-site.example/Buy/BuyArP";
        }

        /// <summary>
        /// Returns a constant rather than reading configuration.
        /// </summary>
        public override string GetAppName()
        {
            return ("AzRepricing");
        }

    }
}
