/*
 * Holds string constants naming gateway, server and host keys; the class has no members other than
 * these names.
 */
using UnityEngine;

public class ABTestCase
{
    public const string IOS_GATEWAY = "ios_gateway";
    public const string ANDROID_GATEWAY = "android_gateway";
    public const string CONFIG_SERVER = "config_server";
    public const string PASSPORT_SERVER = "passport_server";
    public const string PAYMENT_SERVER = "payment_server";
    public const string NLP_SERVER = "nlp_server";
    public const string NLP_HOST = "nlp_host";
}
