/*
 * Holds image source strings for the UI as static string properties. Two forms are used: bare
 * names with no extension, and paths built by prefixing AppConstants.SVG_SOURCE to a dotted name
 * such as Tools.check.svg, where the segment before the file name groups the asset. Every value is
 * set once, when the class is first initialized. All setters are public, so any code can swap an
 * image at runtime, and every later reader sees the new string. Nothing here checks that a named
 * asset exists.
 */
namespace Bridario.MobileApp.Client.AppToolKit.Utils
{
    public static class Images
    {

        /// <summary>
        /// Bare names have no SVG_SOURCE prefix and no extension, and their mixed case is kept as
        /// written, as in J_Bridario_Icon versus icon. Whatever reads these strings gets them
        /// exactly as they are, so renaming an asset must be matched here character for character.
        /// </summary>
        public static string Apple_Logo { get; set; } = "apple_logo";
        /// <summary>
        /// Chat_White1 holds the bare name Chat_White, while the property Chat_White further down
        /// holds a prefixed Tools.chat_white.svg path. The two are separate strings, and changing
        /// one leaves the other as it was.
        /// </summary>
        public static string Chat_White1 { get; set; } = "Chat_White";
        public static string Facebook { get; set; } = "facebook";
        public static string Fb_Dark { get; set; } = "fb_dark";
        public static string Google { get; set; } = "google";
        public static string Home_Chat { get; set; } = "home_chat";
        public static string Home_Fav { get; set; } = "home_fav";
        public static string Home_Icon { get; set; } = "home_icon";
        public static string Home_Profile { get; set; } = "home_profile";
        public static string Icon { get; set; } = "icon";
        public static string Insta_Dark { get; set; } = "insta_dark";
        public static string J_Bridario_Icon { get; set; } = "J_Bridario_Icon";
        public static string Linkedin { get; set; } = "linkedin";
        public static string Phone_Receiver { get; set; } = "phone_receiver";
        public static string Rate_Star_Off { get; set; } = "rate_star_off";
        public static string Rate_Star_On { get; set; } = "rate_star_on";
        public static string Send { get; set; } = "send";
        public static string Star_White { get; set; } = "star_white";
        /// <summary>
        /// Same pairing as Chat_White1: Warning_Danger1 is the bare warning_danger name, while
        /// Warning_Danger below is the prefixed Tools path.
        /// </summary>
        public static string Warning_Danger1 { get; set; } = "warning_danger";
        public static string Website { get; set; } = "website";
        public static string Whatsapp { get; set; } = "whatsapp";
        public static string Youtube { get; set; } = "youtube";

        /// <summary>
        /// Prefixed entries join AppConstants.SVG_SOURCE and a file name once, at initialization.
        /// Calling that prefix P, this line yields P + bridario_logo.svg. A later change to
        /// SVG_SOURCE does not rebuild strings already built here.
        /// </summary>
        public static string Bridario_Logo { get; set; } = AppConstants.SVG_SOURCE + "bridario_logo.svg";
        /// <summary>
        /// The prefix is applied whatever the extension, so this .png file is addressed the same
        /// way as the .svg files around it.
        /// </summary>
        public static string Bridario_Horizontal_Logo { get; set; } = AppConstants.SVG_SOURCE + "bridario_horizontal_logo.png";
        public static string Orange_Logo { get; set; } = AppConstants.SVG_SOURCE + "Orange_logo.svg";
        public static string Splach_Screen_Bg { get; set; } = AppConstants.SVG_SOURCE + "splach_screen_bg.svg";

        /// <summary>
        /// The User_Type segment groups three files, entreprise, indiv and provider, each resolving
        /// to P + User_Type.&lt;name&gt;.svg.
        /// </summary>
        public static string User_Type_Entreprise { get; set; } = AppConstants.SVG_SOURCE + "User_Type.user_type_entreprise.svg";
        public static string User_Type_Indiv { get; set; } = AppConstants.SVG_SOURCE + "User_Type.user_type_indiv.svg";
        public static string User_Type_Provider { get; set; } = AppConstants.SVG_SOURCE + "User_Type.user_type_provider.svg";

        /// <summary>
        /// All NoResult entries are .png files. NoSubs shares the NoResult segment even though its
        /// property name lacks the NoResult_ prefix.
        /// </summary>
        public static string NoResult_Announce { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_announce.png";
        public static string NoResult_Favourite { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_favourite.png";
        public static string NoResult_Internet { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_internet.png";
        public static string NoResult_Msgs { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_msgs.png";
        public static string NoResult_Notif { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_notif.png";
        public static string NoResult_Promo { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_promo.png";
        public static string NoResult_Providers { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_providers.png";
        public static string NoResult_Search { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_result_search.png";
        public static string NoSubs { get; set; } = AppConstants.SVG_SOURCE + "NoResult.no_subs.png";

        /// <summary>
        /// Tools is the largest group. Several icons come in variants that differ only by suffix,
        /// such as Dark, Light, Gray, White or Yellow, each with its own file and property.
        /// Choosing a variant means choosing the property; nothing here switches by theme.
        /// </summary>
        public static string About { get; set; } = AppConstants.SVG_SOURCE + "Tools.about.svg";
        public static string AboutCircle { get; set; } = AppConstants.SVG_SOURCE + "Tools.about_circle.svg";
        public static string About_Dark { get; set; } = AppConstants.SVG_SOURCE + "Tools.about_dark.svg";
        public static string Add_Photo_Camera { get; set; } = AppConstants.SVG_SOURCE + "Tools.add_photo_camera.svg";
        public static string Arrow_right { get; set; } = AppConstants.SVG_SOURCE + "Tools.arrow_right.svg";
        /// <summary>
        /// Arrow_right and Arrow_Right_1 point at different files, arrow_right.svg and
        /// arrow_right_1.svg.
        /// </summary>
        public static string Arrow_Right_1 { get; set; } = AppConstants.SVG_SOURCE + "Tools.arrow_right_1.svg";
        public static string Calendar { get; set; } = AppConstants.SVG_SOURCE + "Tools.calendar.svg";
        public static string CalendarGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.calendar_gray.svg";
        public static string Call { get; set; } = AppConstants.SVG_SOURCE + "Tools.call.svg";
        public static string CallGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.call_gray.svg";
        public static string Call_Dark { get; set; } = AppConstants.SVG_SOURCE + "Tools.call_dark.svg";
        public static string Call_Yellow { get; set; } = AppConstants.SVG_SOURCE + "Tools.call_yellow.svg";
        public static string Camera { get; set; } = AppConstants.SVG_SOURCE + "Tools.camera.svg";
        public static string Camera_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.camera_light.svg";
        public static string Chat { get; set; } = AppConstants.SVG_SOURCE + "Tools.chat.svg";
        public static string ChatGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.chat_gray.svg";
        public static string Chat_White { get; set; } = AppConstants.SVG_SOURCE + "Tools.chat_white.svg";
        public static string Check { get; set; } = AppConstants.SVG_SOURCE + "Tools.check.svg";
        public static string CheckWhite { get; set; } = AppConstants.SVG_SOURCE + "Tools.check_white.svg";
        public static string Checked { get; set; } = AppConstants.SVG_SOURCE + "Tools.checked.svg";
        /// <summary>
        /// The property name Close differs from its file name, close_icon.svg, so search by the
        /// file name when locating the asset.
        /// </summary>
        public static string Close { get; set; } = AppConstants.SVG_SOURCE + "Tools.close_icon.svg";
        public static string ClockGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.clock_gray.svg";
        public static string Delete_User { get; set; } = AppConstants.SVG_SOURCE + "Tools.delete_user.svg";
        public static string Diploma_Dark { get; set; } = AppConstants.SVG_SOURCE + "Tools.diploma_dark.svg";
        public static string Diploma_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.diploma_light.svg";
        public static string Displayed_Location { get; set; } = AppConstants.SVG_SOURCE + "Tools.displayed_location.svg";
        public static string Document { get; set; } = AppConstants.SVG_SOURCE + "Tools.document.svg";
        public static string Down_Triangle { get; set; } = AppConstants.SVG_SOURCE + "Tools.down_triangle.svg";
        /// <summary>
        /// The property is spelled FacabookGray; the file it names is facebook_gray.svg.
        /// </summary>
        public static string FacabookGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.facebook_gray.svg";
        public static string Favourite_Filled { get; set; } = AppConstants.SVG_SOURCE + "Tools.favourite_filled.svg";
        public static string Favourite_Filled_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.favourite_filled_light.svg";
        public static string Favourite_Outlined { get; set; } = AppConstants.SVG_SOURCE + "Tools.favourite_outlined.svg";
        /// <summary>
        /// This file name is mixed case, Favourite_Red.svg, as are Right_Arrow_Circle_Dark and
        /// Right_Arrow_Circle_white further down. The strings keep that case exactly.
        /// </summary>
        public static string Favourite_Red { get; set; } = AppConstants.SVG_SOURCE + "Tools.Favourite_Red.svg";
        public static string Gallery { get; set; } = AppConstants.SVG_SOURCE + "Tools.gallery.svg";
        public static string Gift { get; set; } = AppConstants.SVG_SOURCE + "Tools.gift.svg";
        public static string Id_card { get; set; } = AppConstants.SVG_SOURCE + "Tools.id_card.svg";
        public static string InstagramGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.instagram_gray.svg";
        public static string InviteGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.invite_gray.svg";
        public static string Left_Arrow { get; set; } = AppConstants.SVG_SOURCE + "Tools.left_arrow.svg";
        public static string Lock { get; set; } = AppConstants.SVG_SOURCE + "Tools.lock.svg";
        public static string Lock_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.lock_light.svg";
        public static string Langue { get; set; } = AppConstants.SVG_SOURCE + "Tools.langue.svg";
        public static string Logout { get; set; } = AppConstants.SVG_SOURCE + "Tools.logout.svg";
        public static string Megaphone { get; set; } = AppConstants.SVG_SOURCE + "Tools.megaphone.svg";
        public static string Menu_Cat { get; set; } = AppConstants.SVG_SOURCE + "Tools.menu_cat.svg";
        public static string Notification { get; set; } = AppConstants.SVG_SOURCE + "Tools.notification.svg";
        /// <summary>
        /// Notif_Light and Notif_Icon name different files: notification_light.svg and notif.svg.
        /// </summary>
        public static string Notif_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.notification_light.svg";
        public static string Notif_Icon { get; set; } = AppConstants.SVG_SOURCE + "Tools.notif.svg";
        public static string Pencil { get; set; } = AppConstants.SVG_SOURCE + "Tools.pencil.svg";
        public static string Photo_Camera { get; set; } = AppConstants.SVG_SOURCE + "Tools.photo_camera.svg";
        public static string Pin { get; set; } = AppConstants.SVG_SOURCE + "Tools.pin.svg";
        public static string Pin_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.pin_light.svg";
        /// <summary>
        /// Address icons use shortened file names: Pin_address maps to other_add.svg,
        /// Residance_address to residance_add.svg and Work_address below to work_add.svg.
        /// </summary>
        public static string Pin_address { get; set; } = AppConstants.SVG_SOURCE + "Tools.other_add.svg";
        public static string Profil { get; set; } = AppConstants.SVG_SOURCE + "Tools.profil.svg";
        public static string Profil_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.profil_light.svg";
        public static string Promotions { get; set; } = AppConstants.SVG_SOURCE + "Tools.promotions.svg";
        public static string Residance_address { get; set; } = AppConstants.SVG_SOURCE + "Tools.residance_add.svg";
        public static string Provider_Expert { get; set; } = AppConstants.SVG_SOURCE + "Tools.provider_expert.svg";
        public static string Provider_Hero { get; set; } = AppConstants.SVG_SOURCE + "Tools.provider_hero.svg";
        public static string Provider_Pro { get; set; } = AppConstants.SVG_SOURCE + "Tools.provider_pro.svg";
        public static string Provider_Verified { get; set; } = AppConstants.SVG_SOURCE + "Tools.provider_verified.svg";
        public static string RateGray { get; set; } = AppConstants.SVG_SOURCE + "Tools.rate_gray.svg";
        /// <summary>
        /// Right_Arrow_Circle names right_arrow_yellow_circle.svg, so the yellow variant is the
        /// property without a suffix, while the Dark and White variants carry one.
        /// </summary>
        public static string Right_Arrow_Circle { get; set; } = AppConstants.SVG_SOURCE + "Tools.right_arrow_yellow_circle.svg";
        public static string Right_Arrow_Circle_Dark { get; set; } = AppConstants.SVG_SOURCE + "Tools.Right_Arrow_Circle_Dark.svg";
        public static string Right_Arrow_Circle_White { get; set; } = AppConstants.SVG_SOURCE + "Tools.Right_Arrow_Circle_white.svg";
        public static string Search { get; set; } = AppConstants.SVG_SOURCE + "Tools.search.svg";
        public static string Star { get; set; } = AppConstants.SVG_SOURCE + "Tools.star.svg";
        public static string Share { get; set; } = AppConstants.SVG_SOURCE + "Tools.share.svg";
        public static string Support { get; set; } = AppConstants.SVG_SOURCE + "Tools.support.svg";
        public static string Theme { get; set; } = AppConstants.SVG_SOURCE + "Tools.theme.svg";
        public static string Timer { get; set; } = AppConstants.SVG_SOURCE + "Tools.timer.svg";
        public static string Three_stars { get; set; } = AppConstants.SVG_SOURCE + "Tools.three_stars.svg";
        public static string Thumb { get; set; } = AppConstants.SVG_SOURCE + "Tools.thumb.svg";
        public static string Timer_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.timer_light.svg";
        public static string Trophy { get; set; } = AppConstants.SVG_SOURCE + "Tools.trophy.svg";
        public static string Transactions { get; set; } = AppConstants.SVG_SOURCE + "Tools.transactions.svg";
        public static string Verified_Id { get; set; } = AppConstants.SVG_SOURCE + "Tools.verified_id.svg";
        public static string Viewed { get; set; } = AppConstants.SVG_SOURCE + "Tools.viewed.svg";
        public static string Rocket { get; set; } = AppConstants.SVG_SOURCE + "Tools.rocket.svg";
        public static string Warning_Danger { get; set; } = AppConstants.SVG_SOURCE + "Tools.warning_danger.svg";
        public static string Work_address { get; set; } = AppConstants.SVG_SOURCE + "Tools.work_add.svg";
        public static string Work_gold { get; set; } = AppConstants.SVG_SOURCE + "Tools.work_gold.svg";
        public static string X_Dark { get; set; } = AppConstants.SVG_SOURCE + "Tools.x_dark.svg";
        public static string X_Light { get; set; } = AppConstants.SVG_SOURCE + "Tools.x_light.svg";
        public static string X_White { get; set; } = AppConstants.SVG_SOURCE + "Tools.x_white.svg";
        
        /// <summary>
        /// State holds two entries, a map and a verified mark. This Verified is a different file
        /// from Provider_Verified and Verified_Id in Tools.
        /// </summary>
        public static string Map { get; set; } = AppConstants.SVG_SOURCE + "State.map.svg";
        public static string Verified { get; set; } = AppConstants.SVG_SOURCE + "State.verified.svg";
        
        /// <summary>
        /// Flag images are keyed by the two-letter codes TN, EN and FR. The file names are those
        /// codes in lowercase under the Flags segment.
        /// </summary>
        public static string TN { get; set; } = AppConstants.SVG_SOURCE + "Flags.tn.svg";
        public static string EN { get; set; } = AppConstants.SVG_SOURCE + "Flags.en.svg";
        public static string FR { get; set; } = AppConstants.SVG_SOURCE + "Flags.fr.svg";

        /// <summary>
        /// The Other group holds only .png files. Checked1 is a png under Other, distinct from the
        /// Tools checked.svg held by Checked.
        /// </summary>
        public static string Card_CIN { get; set; } = AppConstants.SVG_SOURCE + "Other.card_cin.png";
        public static string Card_CIN_Exmple { get; set; } = AppConstants.SVG_SOURCE + "Other.Card_CIN_Exmple.png";
        public static string Checked1 { get; set; } = AppConstants.SVG_SOURCE + "Other.checked.png";
        
        /// <summary>
        /// In the Wallet group, Pack and Badge entries carry their number in the file name, so
        /// Pack200 gives P + Wallet.Pack200.svg. ICoin here differs from Icoin below only by case;
        /// C# treats them as two properties pointing at different files.
        /// </summary>
        public static string ICoin { get; set; } = AppConstants.SVG_SOURCE + "Wallet.ICoin.svg";
        public static string ICoin3D { get; set; } = AppConstants.SVG_SOURCE + "Wallet.ICoin3D.svg";
        public static string Pack200 { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Pack200.svg";
        public static string Pack100 { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Pack100.svg";
        public static string Pack50 { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Pack50.svg";
        public static string Wallet { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Wallet.svg";
        public static string Points { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Points.svg";
        public static string Badge600 { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Badge600.svg";
        public static string Badge400 { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Badge400.svg";
        public static string Badge200 { get; set; } = AppConstants.SVG_SOURCE + "Wallet.Badge200.svg";
        public static string Briefcase { get; set; } = AppConstants.SVG_SOURCE + "Wallet.briefcase.svg";

        /// <summary>
        /// ImageWithWhiteCircle holds .png files. Icoin, with a lowercase o, is a separate property
        /// from Wallet's ICoin.
        /// </summary>
        public static string Icoin { get; set; } = AppConstants.SVG_SOURCE + "ImageWithWhiteCircle.icoin.png";
        public static string Subs { get; set; } = AppConstants.SVG_SOURCE + "ImageWithWhiteCircle.subs.png";
    }
}
