using System.Collections.Generic;
using AppStore;
using Core.Server;
using Slots.Util;

namespace Slots.Billing
{
    /// <summary>
    /// The game's in-app purchases over the app store: the products of the catalogues, priced
    /// from them, and buying one.
    /// </summary>
    public class IAPManager : Singleton<IAPManager>
    {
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

        public void Buy(string productId)
        {
            LogUtil.D(this, "Buy " + productId);
        }
    }
}
