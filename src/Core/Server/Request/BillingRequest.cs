/*
 * Carries a purchase receipt and its signature for billing. FillRequest adds these along with the
 * session's IAP prefix and the special and bonus flags.
 */
namespace Core.Server.Request {
    
    public sealed class BillingRequest : BaseRequest {

        private string receipt;
        private string signature;
        private string isSpecial;
        private string isBonus;

        /// <summary>
        /// With this constructor, isSpecial and isBonus stay unset.
        /// </summary>
        public BillingRequest(string receipt, string signature) {
            this.receipt = receipt;
            this.signature = signature;
        }
        
        public BillingRequest(string receipt, string signature,bool isSpecial,bool isBonus) {
            this.receipt = receipt;
            this.signature = signature;
            // bool.ToString gives "True" or "False", so the flags are sent as those strings.
            this.isSpecial = isSpecial.ToString();
            this.isBonus = isBonus.ToString();
        }

        public override void FillRequest(HttpRequest request) {
            request.AddParam(new HttpParam("receipt", receipt));
            // The prefix is read from SessionData when the request is filled, not when it is
            // built.
            request.AddParam(new HttpParam("prefix", SessionData.Instance.IapPrefix));
            request.AddParam(new HttpParam("signature", signature));
            request.AddParam(new HttpParam("special", isSpecial));
            request.AddParam(new HttpParam("bonus", isBonus));
        }
    }
}
