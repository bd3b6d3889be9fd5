/*
 * Sells the in-app products through the app store: Init connects the store with the licence key and
 * the product codes, and Purchase buys one product and tells the callback whether it was paid.
 */
using System;

namespace SOLVITIX
{	// class IAPMgr
    public class IAPMgr : Singleton<IAPMgr>
    {
        public void Init(bool _isDebug, string _licenseKey, string[] _pids, int[] _prices)
        {
            Store.StoreClient.Connect(_licenseKey, _pids);
        }

        public void Purchase(string _pid, Action<bool> _onResult)
        {
            Store.StoreClient.Purchase(_pid, (bool _success) =>
            {
                if (_onResult != null)
                {
                    _onResult(_success);
                }
            });
        }
    }	// class IAPMgr
}
