/// <summary>
/// Holds resource keys and paths as constants: text keys under strings, Resources paths for audio
/// clips under audios, and image folders under paths, which band views join with a resource id.
/// </summary>
public class R {
    public static class strings {
        public static readonly string common_oxygen = "common_oxygen";
        public static readonly string common_sec_short = "common_sec_short";
        public static readonly string common_collect = "common_collect";
        public static readonly string common_collect_ad = "common_collect_ad";
        public static readonly string common_start = "common_start";
        public static readonly string balance_not_enough = "balance_not_enough";
        public static readonly string account_not_sign_in = "account_not_sign_in";
        public static readonly string exchange_success = "exchange_success";
        public static readonly string exchange_account_error = "exchange_account_error";
        public static readonly string exchange_real_name_error = "exchange_real_name_error";
        public static readonly string exchange_phone_error = "exchange_phone_error";
    }

    public static class audios {
        public const string bgm = "Audio/Commons/bgm";
        public const string fail = "Audio/Commons/fail";
    }

    /// <summary>
    /// Folders are passed to Resources.Load after "/" and an id are added, as in
    /// "Images/BandMemberIcon/0000".
    /// </summary>
    public static class paths {
        public const string band_member_icon = "Images/BandMemberIcon";
        public const string band_member = "Images/BandMember";
    }
}
