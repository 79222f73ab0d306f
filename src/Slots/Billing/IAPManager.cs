using System.Collections.Generic;
using AppStore;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Slots.Util;
using UnityEngine;
using UnitySlot;

namespace Slots.Billing
{
    /// <summary>
    /// The game's in-app purchases over the app store: the products of the catalogues, priced
    /// from them, and buying one, whose receipt the server checks before it credits the coins.
    /// </summary>
    public class IAPManager : Singleton<IAPManager>
    {
        private const string PURCHASE_FAILED = "Покупки не доступный в данный момент. Попробуйте позже.";

        public bool Initialized { get; private set; }

        /// <summary>
        /// Connects the store with the catalogues' product ids; once it is ready every product
        /// gets its price from the catalogues.
        /// </summary>
        public void Initialize(List<string> productIds)
        {
            Store.Connect(productIds, ready =>
            {
                var session = SessionData.Instance;
                session.IsBillingSupported = ready;
                session.AllPurchaseItems = new Dictionary<string, IAPProduct>();
                foreach (var id in productIds)
                {
                    session.AllPurchaseItems[id] = new IAPProduct { productId = id, formattedPrice = string.Format("{0} руб.", session.GetPrice(id)) };
                }
                Initialized = ready;
                LogUtil.D(this, "Billing initialized: " + ready);
            });
        }

        /// <summary>
        /// Pays in the store; a paid receipt goes to the server, a refusal ends the purchase with
        /// a toast.
        /// </summary>
        public void Buy(string productId)
        {
            LogUtil.D(this, "Buy " + productId);
            Store.Purchase(productId, (receipt, signature) => HandleReceipt(productId, receipt, signature), error => Fail(error));
        }

        private void HandleReceipt(string productId, string receipt, string signature)
        {
            var session = SessionData.Instance;
            var special = session.SpecialOfferItemsList != null && session.SpecialOfferItemsList.Exists(item => item.ProductId == productId);
            var bonus = session.BonusCashboxItemsList != null && session.BonusCashboxItemsList.Exists(item => item.ProductId == productId);
            new BillingHandler(new BillingRequest(receipt, signature, special, bonus))
                .AddOkListener(response => Loom.DispatchToMainThread(() =>
                {
                    EndPurchase();
                    // A deposit ends the special offer; a higher status asks the status button for
                    // the NewStatus popup.
                    GamePrefs.Add("funDidDeposit", true);
                    if (response.CurrentStatus > User.CurrentStatus)
                    {
                        session.IsNewStatus = true;
                    }
                    User.CurrentStatus = response.CurrentStatus;
                    User.NextStatus = response.NextStatus;
                    User.PreviousStatusPoints = response.PreviousStatusPoints;
                    User.CurrentStatusPoints = response.CurrentStatusPoints;
                    User.NextStatusPoints = response.NextStatusPoints;
                    TopBar.Instance.RefreshCoinsWithAnimate(User.Coins, response.Balance);
                }, false, true))
                .AddErrorListener(exception => Loom.DispatchToMainThread(() => Fail(exception.Message), false, true))
                .DoRequest();
        }

        private void Fail(string reason)
        {
            LogUtil.D(this, "Purchase failed: " + reason);
            EndPurchase();
            PhoneUtils.ShowToast(PURCHASE_FAILED);
        }

        /// <summary>
        /// Closes the preloader the buy button opened and gives the cashbox its button back.
        /// </summary>
        private void EndPurchase()
        {
            PopupManager.CloseSystemPopup();
            if (PopupManager.Instance != null)
            {
                PopupManager.Instance.BroadcastMessage("EnableCashboxBuyButtonMessage", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
