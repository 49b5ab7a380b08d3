/*
 * Extends the Amazon entity base with repricing configuration, leaving construction to the base.
 */
using SolveTro;
using System.Web;
using LandaRex;
using DTOData;
using SyleNo;

namespace AzRepricingLib
{
    public class ArPEntity : SolrovexAmazonEntity
    {
        /// <summary>
        /// Nothing here assigns it, so it stays null until set.
        /// </summary>
        public AmazonRepricingConfigData Repricing { get; set; }
    


        #region constructors
        public ArPEntity()
            : base()
        {
            
        }


        #endregion constructors

       



    }
}
