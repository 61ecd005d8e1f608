public static class GameLinks
{
    public const string GooglePlayStore = "market://details?id=YOUR_PACKAGE_NAME";
    public const string GooglePlayStoreDeveloper = "https://play.google.com/store/apps/developer?id=Sample+Studio";
    public const string AmazonStore = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_PACKAGE_NAME";
    public const string AmazonStoreDeveloper = "amzn://apps/android?p=YOUR_PACKAGE_NAME&showAll=1";
    public const string AppleAppStore = "https://itunes.apple.com/app/idYOUR_APP_ID";
    public const string AppleAppStoreDeveloper = "https://itunes.apple.com/us/developer/sample-studio/idYOUR_DEVELOPER_ID";
}
