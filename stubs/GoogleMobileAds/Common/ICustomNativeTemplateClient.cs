/*
 * Describes a loaded custom native ad. Callers read its template ID, list its asset names and
 * fetch each asset as text or image bytes by key, then report impressions and asset clicks back
 * through it.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        // Returns the template id of the ad.
        string GetTemplateId();

        // Returns the image bytes of the asset with the given key.
        byte[] GetImageByteArray(string key);

        // Returns the names of the available assets.
        List<string> GetAvailableAssetNames();

        // Returns the text of the asset with the given key.
        string GetText(string key);

        // Reports a click on the named asset.
        void PerformClick(string assetName);

        // Reports an impression.
        void RecordImpression();
    }
}
