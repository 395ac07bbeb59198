/*
 * Analytics contract covering SDK initialisation with an app id and channel, user login, and
 * purchase events.
 */
using UnityEngine;

internal interface AppLogSdkOperations
{
    void onInitSDK(string aid, string channelID);

    void onLogin(string id);

    void onEventPurchase(
    string contentType,
    string contentName,
    string contentId,
    int contentNumber,
    string paymentChannel,
    int currencyAmount);

}
