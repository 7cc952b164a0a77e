using System.Resources;

namespace MagicMove.Properties
{
    /// <summary>
    /// The strings of Resource.resx, looked up for the current UI culture.
    /// </summary>
    internal static class Resource
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("MagicMove.Properties.Resource", typeof(Resource).Assembly);
        internal static string how_1_title => ResourceManager.GetString("how_1_title");
        internal static string how_1_desc => ResourceManager.GetString("how_1_desc");
        internal static string how_2_title => ResourceManager.GetString("how_2_title");
        internal static string how_2_desc => ResourceManager.GetString("how_2_desc");
        internal static string how_3_title => ResourceManager.GetString("how_3_title");
        internal static string how_3_desc => ResourceManager.GetString("how_3_desc");
        internal static string how_4_title => ResourceManager.GetString("how_4_title");
        internal static string how_4_desc => ResourceManager.GetString("how_4_desc");
        internal static string how_4_desc_small => ResourceManager.GetString("how_4_desc_small");
        internal static string how_btn_got_it => ResourceManager.GetString("how_btn_got_it");
        internal static string snack_can_not_upload => ResourceManager.GetString("snack_can_not_upload");
        internal static string snack_link => ResourceManager.GetString("snack_link");
        internal static string snack_unsupported => ResourceManager.GetString("snack_unsupported");
        internal static string snack_upload => ResourceManager.GetString("snack_upload");
        internal static string snack_upload_single => ResourceManager.GetString("snack_upload_single");
        internal static string trans_completed => ResourceManager.GetString("trans_completed");
        internal static string trans_failed => ResourceManager.GetString("trans_failed");
        internal static string trans_progress => ResourceManager.GetString("trans_progress");
        internal static string trans_success => ResourceManager.GetString("trans_success");
    }
}
