#pragma warning disable 1591

namespace BelvaNex
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
			global::ZXing.Mobile.Resource.Id.contentFrame = global::BelvaNex.Resource.Id.contentFrame;
			global::ZXing.Mobile.Resource.Layout.zxingscanneractivitylayout = global::BelvaNex.Resource.Layout.zxingscanneractivitylayout;
			global::ZXing.Mobile.Resource.Layout.zxingscannerfragmentlayout = global::BelvaNex.Resource.Layout.zxingscannerfragmentlayout;
		}
		
		public class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			// aapt resource value: 0x7f020000
			public const int ActionBarButtonBackground = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ActionButtonBackground = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ArrowSelector = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int btn_check = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int btn_check_off = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int btn_check_on = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int button_default = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int button_disabled = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int button_focused = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int CameraScanerBackground = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int ce_arrow_check = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int ce_arrow_error = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int ce_arrow_process = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int ce_arrow_process_drawable = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int CEArrowChecked = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int CEArrowError = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int CEArrowNormal = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int CEArrowPressed = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int CEArrowProcessAnim1 = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int CEArrowProcessAnim3 = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int CEArrowProcessAnim5 = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int CEArrowProcessAnim7 = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int CEArrowProcessAnim9 = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int CityFrom = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int CityTo = 2130837528;
			
			// aapt resource value: 0x7f020031
			public const int color_bg_action_bar_pressed = 2130837553;
			
			// aapt resource value: 0x7f020019
			public const int DocumentInDark = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int DocumentInLight = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int DocumentInOutDark = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int DocumentInOutLight = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int DocumentOutDark = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int DocumentOutLight = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int Download128 = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int FlatButtonBackground = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int ic_action_accept = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int ic_action_discard = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int ic_action_overflow = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int ic_action_reply = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int ic_action_warning = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int Icon = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int IconSearch = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int MainButtonBackground = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int MainButtonCalc = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int MainButtonComplete = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int MainButtonDelivery = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int MainButtonNew = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int MainButtonPickup = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int NotifyIcon = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int SavedCompleteDelivery = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int Splash = 2130837552;
			
			// aapt resource value: 0x7f020032
			public const int backlight = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int CalculationVariantIcon = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int from_3D = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int green_vertical_border = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int ic_arrow_down = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int ic_arrow_up = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int ic_checkbox_checked = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int ic_checkbox_normal = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int ic_checkbox_pressed = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int icon_delivered_direction = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int icon_pickuped_and_delivered_direction = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int icon_pickuped_direction = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int ListItemIconBlue = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int ListItemIconGreen = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int ListItemIconRed = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int notification_new_item = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int OrdersCompletedIcon = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int OrdersDeliveryIcon = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int OrdersNewIcon = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int OrdersPickupIcon = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int received_arrow = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int to_3D = 2130837575;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			// aapt resource value: 0x7f080005
			public const int Auth_Progress = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int Auth_SettingsButton = 2131230726;
			
			// aapt resource value: 0x7f080003
			public const int Auth_Title = 2131230723;
			
			// aapt resource value: 0x7f080042
			public const int CalculateButton = 2131230786;
			
			// aapt resource value: 0x7f080047
			public const int CameraBarcodeBottom = 2131230791;
			
			// aapt resource value: 0x7f080044
			public const int CameraBarcodeTop = 2131230788;
			
			// aapt resource value: 0x7f080004
			public const int CentralElement = 2131230724;
			
			// aapt resource value: 0x7f08009c
			public const int CheckImage = 2131230876;
			
			// aapt resource value: 0x7f080032
			public const int CityFromTextView = 2131230770;
			
			// aapt resource value: 0x7f08004a
			public const int CityList_FilterText = 2131230794;
			
			// aapt resource value: 0x7f08004c
			public const int CityTextView = 2131230796;
			
			// aapt resource value: 0x7f080034
			public const int CityToTextView = 2131230772;
			
			// aapt resource value: 0x7f080094
			public const int Comment = 2131230868;
			
			// aapt resource value: 0x7f080056
			public const int CompletedDeliveryDetailsEditor_RecipientCompanyName = 2131230806;
			
			// aapt resource value: 0x7f080055
			public const int CompletedDeliveryDetailsEditor_RecipientCompanyName_Info = 2131230805;
			
			// aapt resource value: 0x7f08005c
			public const int CompletedDeliveryDetailsEditor_RecipientDate = 2131230812;
			
			// aapt resource value: 0x7f08005b
			public const int CompletedDeliveryDetailsEditor_RecipientDate_Info = 2131230811;
			
			// aapt resource value: 0x7f080058
			public const int CompletedDeliveryDetailsEditor_RecipientFullName = 2131230808;
			
			// aapt resource value: 0x7f080057
			public const int CompletedDeliveryDetailsEditor_RecipientFullName_Info = 2131230807;
			
			// aapt resource value: 0x7f08005a
			public const int CompletedDeliveryDetailsEditor_RecipientPosition = 2131230810;
			
			// aapt resource value: 0x7f080059
			public const int CompletedDeliveryDetailsEditor_RecipientPosition_Info = 2131230809;
			
			// aapt resource value: 0x7f08005e
			public const int CompletedDeliveryDetailsEditor_RecipientTime = 2131230814;
			
			// aapt resource value: 0x7f08005d
			public const int CompletedDeliveryDetailsEditor_RecipientTime_Info = 2131230813;
			
			// aapt resource value: 0x7f080052
			public const int CompletedDeliveryDetailsEditor_SenderDate = 2131230802;
			
			// aapt resource value: 0x7f080051
			public const int CompletedDeliveryDetailsEditor_SenderDate_Info = 2131230801;
			
			// aapt resource value: 0x7f080054
			public const int CompletedDeliveryDetailsEditor_SenderTime = 2131230804;
			
			// aapt resource value: 0x7f080053
			public const int CompletedDeliveryDetailsEditor_SenderTime_Info = 2131230803;
			
			// aapt resource value: 0x7f08005f
			public const int CompletedDeliveryDetailsEditor_State = 2131230815;
			
			// aapt resource value: 0x7f080060
			public const int CompletedDeliveryListItem_Background = 2131230816;
			
			// aapt resource value: 0x7f080061
			public const int CompletedDeliveryListItem_DirectionImage = 2131230817;
			
			// aapt resource value: 0x7f080063
			public const int CompletedDeliveryListItem_Subtitle1 = 2131230819;
			
			// aapt resource value: 0x7f080064
			public const int CompletedDeliveryListItem_Subtitle2 = 2131230820;
			
			// aapt resource value: 0x7f080062
			public const int CompletedDeliveryListItem_Title = 2131230818;
			
			// aapt resource value: 0x7f080081
			public const int CurrentVersion = 2131230849;
			
			// aapt resource value: 0x7f080096
			public const int DeliveryItems = 2131230870;
			
			// aapt resource value: 0x7f080065
			public const int DeliveryListItem_Background = 2131230821;
			
			// aapt resource value: 0x7f08006a
			public const int DeliveryListItem_CheckImage = 2131230826;
			
			// aapt resource value: 0x7f080066
			public const int DeliveryListItem_DirectionImage = 2131230822;
			
			// aapt resource value: 0x7f080068
			public const int DeliveryListItem_Subtitle1 = 2131230824;
			
			// aapt resource value: 0x7f080069
			public const int DeliveryListItem_Subtitle2 = 2131230825;
			
			// aapt resource value: 0x7f080067
			public const int DeliveryListItem_Title = 2131230823;
			
			// aapt resource value: 0x7f080036
			public const int DeliveryTextView = 2131230774;
			
			// aapt resource value: 0x7f080040
			public const int DepthEditText = 2131230784;
			
			// aapt resource value: 0x7f08003e
			public const int DimensionsTextView = 2131230782;
			
			// aapt resource value: 0x7f080083
			public const int DownloadButton = 2131230851;
			
			// aapt resource value: 0x7f08003d
			public const int HeightEditText = 2131230781;
			
			// aapt resource value: 0x7f080099
			public const int Image = 2131230873;
			
			// aapt resource value: 0x7f08007c
			public const int LastLoadDateTime = 2131230844;
			
			// aapt resource value: 0x7f08004b
			public const int ListItem_Background = 2131230795;
			
			// aapt resource value: 0x7f08006b
			public const int ListNew_List = 2131230827;
			
			// aapt resource value: 0x7f080084
			public const int LocationProblemLayout = 2131230852;
			
			// aapt resource value: 0x7f080086
			public const int LocationProblemText = 2131230854;
			
			// aapt resource value: 0x7f080085
			public const int LocationProblemTitle = 2131230853;
			
			// aapt resource value: 0x7f08006e
			public const int LoginRelativeLayout = 2131230830;
			
			// aapt resource value: 0x7f08006f
			public const int LoginVLinearLayout = 2131230831;
			
			// aapt resource value: 0x7f08006d
			public const int Login_DescriptionTextView = 2131230829;
			
			// aapt resource value: 0x7f080076
			public const int Login_LoginButton = 2131230838;
			
			// aapt resource value: 0x7f080072
			public const int Login_LoginEditText = 2131230834;
			
			// aapt resource value: 0x7f080070
			public const int Login_LoginHLinearLayout = 2131230832;
			
			// aapt resource value: 0x7f080071
			public const int Login_LoginTextView = 2131230833;
			
			// aapt resource value: 0x7f080075
			public const int Login_PasswordEditText = 2131230837;
			
			// aapt resource value: 0x7f080073
			public const int Login_PasswordHLinearLayout = 2131230835;
			
			// aapt resource value: 0x7f080074
			public const int Login_PasswordTextView = 2131230836;
			
			// aapt resource value: 0x7f08006c
			public const int Login_TitleTextView = 2131230828;
			
			// aapt resource value: 0x7f080050
			public const int MainButtonArrowSelector = 2131230800;
			
			// aapt resource value: 0x7f08007b
			public const int MainButtonCalc = 2131230843;
			
			// aapt resource value: 0x7f080033
			public const int MainButtonCityFrom = 2131230771;
			
			// aapt resource value: 0x7f080035
			public const int MainButtonCityTo = 2131230773;
			
			// aapt resource value: 0x7f08007a
			public const int MainButtonCompleted = 2131230842;
			
			// aapt resource value: 0x7f080079
			public const int MainButtonDelivery = 2131230841;
			
			// aapt resource value: 0x7f08004e
			public const int MainButtonImage = 2131230798;
			
			// aapt resource value: 0x7f080077
			public const int MainButtonNew = 2131230839;
			
			// aapt resource value: 0x7f080078
			public const int MainButtonPickup = 2131230840;
			
			// aapt resource value: 0x7f080087
			public const int MainButtonServiceInfo = 2131230855;
			
			// aapt resource value: 0x7f08004f
			public const int MainButtonSubTitle = 2131230799;
			
			// aapt resource value: 0x7f080002
			public const int MainButtonTitle = 2131230722;
			
			// aapt resource value: 0x7f080043
			public const int MainRoot = 2131230787;
			
			// aapt resource value: 0x7f08000f
			public const int NewDeliveryDetails_BarCode = 2131230735;
			
			// aapt resource value: 0x7f080020
			public const int NewDeliveryDetails_CallRecipient = 2131230752;
			
			// aapt resource value: 0x7f08001a
			public const int NewDeliveryDetails_CallSender = 2131230746;
			
			// aapt resource value: 0x7f080014
			public const int NewDeliveryDetails_Comments = 2131230740;
			
			// aapt resource value: 0x7f080022
			public const int NewDeliveryDetails_CustomerName = 2131230754;
			
			// aapt resource value: 0x7f080024
			public const int NewDeliveryDetails_CustomerPhone = 2131230756;
			
			// aapt resource value: 0x7f080023
			public const int NewDeliveryDetails_CustomerStatus = 2131230755;
			
			// aapt resource value: 0x7f080011
			public const int NewDeliveryDetails_DeliveryDirection = 2131230737;
			
			// aapt resource value: 0x7f08000c
			public const int NewDeliveryDetails_DeliveryType = 2131230732;
			
			// aapt resource value: 0x7f080008
			public const int NewDeliveryDetails_Discount = 2131230728;
			
			// aapt resource value: 0x7f080007
			public const int NewDeliveryDetails_DiscountDetails = 2131230727;
			
			// aapt resource value: 0x7f08000b
			public const int NewDeliveryDetails_DispatchNumber = 2131230731;
			
			// aapt resource value: 0x7f080012
			public const int NewDeliveryDetails_NotifycationName = 2131230738;
			
			// aapt resource value: 0x7f080025
			public const int NewDeliveryDetails_PaymentType = 2131230757;
			
			// aapt resource value: 0x7f08000e
			public const int NewDeliveryDetails_PhysicalWeight = 2131230734;
			
			// aapt resource value: 0x7f080010
			public const int NewDeliveryDetails_PickupDateTime = 2131230736;
			
			// aapt resource value: 0x7f08001f
			public const int NewDeliveryDetails_RecipientAddress = 2131230751;
			
			// aapt resource value: 0x7f08001c
			public const int NewDeliveryDetails_RecipientCompany = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int NewDeliveryDetails_RecipientContactPerson = 2131230749;
			
			// aapt resource value: 0x7f08001e
			public const int NewDeliveryDetails_RecipientPhone = 2131230750;
			
			// aapt resource value: 0x7f080021
			public const int NewDeliveryDetails_SectionClient = 2131230753;
			
			// aapt resource value: 0x7f080013
			public const int NewDeliveryDetails_SectionComment = 2131230739;
			
			// aapt resource value: 0x7f08000a
			public const int NewDeliveryDetails_SectionDetails = 2131230730;
			
			// aapt resource value: 0x7f08001b
			public const int NewDeliveryDetails_SectionReceiver = 2131230747;
			
			// aapt resource value: 0x7f080015
			public const int NewDeliveryDetails_SectionSender = 2131230741;
			
			// aapt resource value: 0x7f080019
			public const int NewDeliveryDetails_SenderAddress = 2131230745;
			
			// aapt resource value: 0x7f080016
			public const int NewDeliveryDetails_SenderCompany = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int NewDeliveryDetails_SenderContactPerson = 2131230743;
			
			// aapt resource value: 0x7f080018
			public const int NewDeliveryDetails_SenderPhone = 2131230744;
			
			// aapt resource value: 0x7f08000d
			public const int NewDeliveryDetails_ServiceType = 2131230733;
			
			// aapt resource value: 0x7f080009
			public const int NewDeliveryDetails_SpecialOfferDiscount = 2131230729;
			
			// aapt resource value: 0x7f08002c
			public const int NewDeliveryListItem_Background = 2131230764;
			
			// aapt resource value: 0x7f080031
			public const int NewDeliveryListItem_CheckImage = 2131230769;
			
			// aapt resource value: 0x7f08002d
			public const int NewDeliveryListItem_DirectionImage = 2131230765;
			
			// aapt resource value: 0x7f08002f
			public const int NewDeliveryListItem_Subtitle1 = 2131230767;
			
			// aapt resource value: 0x7f080030
			public const int NewDeliveryListItem_Subtitle2 = 2131230768;
			
			// aapt resource value: 0x7f08002e
			public const int NewDeliveryListItem_Title = 2131230766;
			
			// aapt resource value: 0x7f080028
			public const int NewDeliveryList_Button = 2131230760;
			
			// aapt resource value: 0x7f08002a
			public const int NewDeliveryList_FilterText = 2131230762;
			
			// aapt resource value: 0x7f080027
			public const int NewDeliveryList_StyledButton = 2131230759;
			
			// aapt resource value: 0x7f080082
			public const int NewVersion = 2131230850;
			
			// aapt resource value: 0x7f080039
			public const int QuantityEditText = 2131230777;
			
			// aapt resource value: 0x7f080038
			public const int QuantityTextView = 2131230776;
			
			// aapt resource value: 0x7f080093
			public const int Reason = 2131230867;
			
			// aapt resource value: 0x7f08008e
			public const int RecipientCompanyName = 2131230862;
			
			// aapt resource value: 0x7f080091
			public const int RecipientDate = 2131230865;
			
			// aapt resource value: 0x7f08008f
			public const int RecipientFullName = 2131230863;
			
			// aapt resource value: 0x7f080090
			public const int RecipientPosition = 2131230864;
			
			// aapt resource value: 0x7f080092
			public const int RecipientTime = 2131230866;
			
			// aapt resource value: 0x7f08008c
			public const int SenderDate = 2131230860;
			
			// aapt resource value: 0x7f08008d
			public const int SenderTime = 2131230861;
			
			// aapt resource value: 0x7f08004d
			public const int SubCityTextView = 2131230797;
			
			// aapt resource value: 0x7f080098
			public const int SubTitle = 2131230872;
			
			// aapt resource value: 0x7f08009a
			public const int Subtitle1 = 2131230874;
			
			// aapt resource value: 0x7f08009b
			public const int Subtitle2 = 2131230875;
			
			// aapt resource value: 0x7f080097
			public const int Title = 2131230871;
			
			// aapt resource value: 0x7f08007e
			public const int UpgradeImage = 2131230846;
			
			// aapt resource value: 0x7f08007d
			public const int UpgradeLayout = 2131230845;
			
			// aapt resource value: 0x7f08007f
			public const int UpgradeTitle = 2131230847;
			
			// aapt resource value: 0x7f080080
			public const int UpgradeVersionsTitle = 2131230848;
			
			// aapt resource value: 0x7f080041
			public const int VolumeTextView = 2131230785;
			
			// aapt resource value: 0x7f08003a
			public const int WeightEditText = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int WeightLinearLayout = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int WeightTextView = 2131230780;
			
			// aapt resource value: 0x7f08003f
			public const int WidthEditText = 2131230783;
			
			// aapt resource value: 0x7f0800a1
			public const int action_accept = 2131230881;
			
			// aapt resource value: 0x7f0800a4
			public const int action_cancel = 2131230884;
			
			// aapt resource value: 0x7f0800a5
			public const int action_not_delivered = 2131230885;
			
			// aapt resource value: 0x7f0800a2
			public const int action_overflow = 2131230882;
			
			// aapt resource value: 0x7f0800a3
			public const int action_scan = 2131230883;
			
			// aapt resource value: 0x7f080089
			public const int background = 2131230857;
			
			// aapt resource value: 0x7f080088
			public const int background0 = 2131230856;
			
			// aapt resource value: 0x7f080001
			public const int button = 2131230721;
			
			// aapt resource value: 0x7f080049
			public const int buttonZxingFlash = 2131230793;
			
			// aapt resource value: 0x7f08009f
			public const int check = 2131230879;
			
			// aapt resource value: 0x7f0800a0
			public const int contentFrame = 2131230880;
			
			// aapt resource value: 0x7f08002b
			public const int imageView1 = 2131230763;
			
			// aapt resource value: 0x7f08009e
			public const int label = 2131230878;
			
			// aapt resource value: 0x7f080000
			public const int layout = 2131230720;
			
			// aapt resource value: 0x7f080037
			public const int linearLayout1 = 2131230775;
			
			// aapt resource value: 0x7f080026
			public const int relativeLayout1 = 2131230758;
			
			// aapt resource value: 0x7f080029
			public const int relativeLayout2 = 2131230761;
			
			// aapt resource value: 0x7f08009d
			public const int test_button = 2131230877;
			
			// aapt resource value: 0x7f08008b
			public const int text = 2131230859;
			
			// aapt resource value: 0x7f08008a
			public const int textItem = 2131230858;
			
			// aapt resource value: 0x7f080095
			public const int textView1 = 2131230869;
			
			// aapt resource value: 0x7f080046
			public const int textView2 = 2131230790;
			
			// aapt resource value: 0x7f080048
			public const int textView3 = 2131230792;
			
			// aapt resource value: 0x7f080045
			public const int textView4 = 2131230789;
			
			// aapt resource value: 0x7f0800a6
			public const int BackgroundView = 2131230886;
			
			// aapt resource value: 0x7f0800a7
			public const int button_city_from = 2131230887;
			
			// aapt resource value: 0x7f0800a8
			public const int button_city_to = 2131230888;
			
			// aapt resource value: 0x7f0800a9
			public const int buttonRecipientCall = 2131230889;
			
			// aapt resource value: 0x7f0800aa
			public const int buttonSenderCall = 2131230890;
			
			// aapt resource value: 0x7f0800ab
			public const int buttonSettings = 2131230891;
			
			// aapt resource value: 0x7f0800ac
			public const int ButtonToWork = 2131230892;
			
			// aapt resource value: 0x7f0800ad
			public const int ButtonToWorkText = 2131230893;
			
			// aapt resource value: 0x7f0800ae
			public const int calculator_button_calc = 2131230894;
			
			// aapt resource value: 0x7f0800af
			public const int calculator_depth_input = 2131230895;
			
			// aapt resource value: 0x7f0800b0
			public const int calculator_height_1_input = 2131230896;
			
			// aapt resource value: 0x7f0800b1
			public const int calculator_ideograms_image = 2131230897;
			
			// aapt resource value: 0x7f0800b2
			public const int calculator_name = 2131230898;
			
			// aapt resource value: 0x7f0800b3
			public const int calculator_price = 2131230899;
			
			// aapt resource value: 0x7f0800b4
			public const int calculator_quantity_input = 2131230900;
			
			// aapt resource value: 0x7f0800b5
			public const int calculator_time = 2131230901;
			
			// aapt resource value: 0x7f0800b6
			public const int calculator_volume_text = 2131230902;
			
			// aapt resource value: 0x7f0800b7
			public const int calculator_weight_input = 2131230903;
			
			// aapt resource value: 0x7f0800b8
			public const int calculator_width_input = 2131230904;
			
			// aapt resource value: 0x7f0800b9
			public const int calculatorrootview = 2131230905;
			
			// aapt resource value: 0x7f0800ba
			public const int CheckBox = 2131230906;
			
			// aapt resource value: 0x7f0800bb
			public const int cityselector_name_input = 2131230907;
			
			// aapt resource value: 0x7f0800bc
			public const int CommentsHeader = 2131230908;
			
			// aapt resource value: 0x7f0800bd
			public const int DeliveryDetailsBarcode = 2131230909;
			
			// aapt resource value: 0x7f0800be
			public const int DeliveryDetailsCargoDesc = 2131230910;
			
			// aapt resource value: 0x7f0800bf
			public const int DeliveryDetailsCargoTime = 2131230911;
			
			// aapt resource value: 0x7f0800c0
			public const int DeliveryDetailsComments = 2131230912;
			
			// aapt resource value: 0x7f0800c1
			public const int DeliveryDetailsCustomerCategory = 2131230913;
			
			// aapt resource value: 0x7f0800c2
			public const int DeliveryDetailsCustomerOrg = 2131230914;
			
			// aapt resource value: 0x7f0800c3
			public const int DeliveryDetailsCustomerPhone = 2131230915;
			
			// aapt resource value: 0x7f0800c4
			public const int DeliveryDetailsDeliveryType = 2131230916;
			
			// aapt resource value: 0x7f0800c5
			public const int DeliveryDetailsDispatch_number = 2131230917;
			
			// aapt resource value: 0x7f0800c6
			public const int DeliveryDetailsNotifyName = 2131230918;
			
			// aapt resource value: 0x7f0800c7
			public const int DeliveryDetailsPaymentKind = 2131230919;
			
			// aapt resource value: 0x7f0800c8
			public const int DeliveryDetailsReceiverAddress = 2131230920;
			
			// aapt resource value: 0x7f0800c9
			public const int DeliveryDetailsReceiverCompany = 2131230921;
			
			// aapt resource value: 0x7f0800ca
			public const int DeliveryDetailsReceiverName = 2131230922;
			
			// aapt resource value: 0x7f0800cb
			public const int DeliveryDetailsReceiverPhone = 2131230923;
			
			// aapt resource value: 0x7f0800cc
			public const int DeliveryDetailsSenderAddress = 2131230924;
			
			// aapt resource value: 0x7f0800cd
			public const int DeliveryDetailsSenderCompany = 2131230925;
			
			// aapt resource value: 0x7f0800ce
			public const int DeliveryDetailsSenderName = 2131230926;
			
			// aapt resource value: 0x7f0800cf
			public const int DeliveryDetailsSenderPhone = 2131230927;
			
			// aapt resource value: 0x7f0800d0
			public const int DeliveryDetailsServiceType = 2131230928;
			
			// aapt resource value: 0x7f0800d1
			public const int DeliveryDetailsWeight = 2131230929;
			
			// aapt resource value: 0x7f0800d2
			public const int deliveryListItemSubTitle1TextView = 2131230930;
			
			// aapt resource value: 0x7f0800d3
			public const int deliveryListItemSubTitle2TextView = 2131230931;
			
			// aapt resource value: 0x7f0800d4
			public const int deliveryListItemTitleTextView = 2131230932;
			
			// aapt resource value: 0x7f0800d5
			public const int deliveryListItemTypeImageView = 2131230933;
			
			// aapt resource value: 0x7f0800d6
			public const int DeliveryObjectListItemBackground = 2131230934;
			
			// aapt resource value: 0x7f0800d7
			public const int DeliveryReceiverPhoneButton = 2131230935;
			
			// aapt resource value: 0x7f0800d8
			public const int DeliverySenderPhoneButton = 2131230936;
			
			// aapt resource value: 0x7f0800d9
			public const int DirectionImage = 2131230937;
			
			// aapt resource value: 0x7f0800da
			public const int DispatchNumber = 2131230938;
			
			// aapt resource value: 0x7f0800db
			public const int Int_Text1 = 2131230939;
			
			// aapt resource value: 0x7f0800dc
			public const int Int_Text2 = 2131230940;
			
			// aapt resource value: 0x7f0800dd
			public const int LoginButton = 2131230941;
			
			// aapt resource value: 0x7f0800de
			public const int LoginEditText = 2131230942;
			
			// aapt resource value: 0x7f0800df
			public const int MainActivity_Calc_Root = 2131230943;
			
			// aapt resource value: 0x7f0800e0
			public const int MainActivity_Completed_Root = 2131230944;
			
			// aapt resource value: 0x7f0800e1
			public const int MainActivity_Delivery_Root = 2131230945;
			
			// aapt resource value: 0x7f0800e2
			public const int MainActivity_ItemLayout_Description = 2131230946;
			
			// aapt resource value: 0x7f0800e3
			public const int MainActivity_ItemLayout_ImageView = 2131230947;
			
			// aapt resource value: 0x7f0800e4
			public const int MainActivity_ItemLayout_Number = 2131230948;
			
			// aapt resource value: 0x7f0800e5
			public const int MainActivity_ItemLayout_Title = 2131230949;
			
			// aapt resource value: 0x7f0800e6
			public const int MainActivity_LastLoadDateTime = 2131230950;
			
			// aapt resource value: 0x7f0800e7
			public const int MainActivity_LocationProblem_Root = 2131230951;
			
			// aapt resource value: 0x7f0800e8
			public const int MainActivity_NewDelivery_Root = 2131230952;
			
			// aapt resource value: 0x7f0800e9
			public const int MainActivity_Pickup_Root = 2131230953;
			
			// aapt resource value: 0x7f0800ea
			public const int MainActivity_ProblemText = 2131230954;
			
			// aapt resource value: 0x7f0800eb
			public const int MainActivity_Upgrade_CurrentVersion = 2131230955;
			
			// aapt resource value: 0x7f0800ec
			public const int MainActivity_Upgrade_DownloadButton = 2131230956;
			
			// aapt resource value: 0x7f0800ed
			public const int MainActivity_Upgrade_NewVersion = 2131230957;
			
			// aapt resource value: 0x7f0800ee
			public const int MainActivity_Upgrade_Root = 2131230958;
			
			// aapt resource value: 0x7f0800ef
			public const int nameClickable = 2131230959;
			
			// aapt resource value: 0x7f0800f0
			public const int NewInfoHeader = 2131230960;
			
			// aapt resource value: 0x7f0800f1
			public const int PasswordEditText = 2131230961;
			
			// aapt resource value: 0x7f0800f2
			public const int PayerHeader = 2131230962;
			
			// aapt resource value: 0x7f0800f3
			public const int progressBarAuth = 2131230963;
			
			// aapt resource value: 0x7f0800f4
			public const int ReasonListItemBackground = 2131230964;
			
			// aapt resource value: 0x7f0800f5
			public const int ReasonTextView = 2131230965;
			
			// aapt resource value: 0x7f0800f6
			public const int ReceiverHeader = 2131230966;
			
			// aapt resource value: 0x7f0800f7
			public const int recipientCompanyNameButton = 2131230967;
			
			// aapt resource value: 0x7f0800f8
			public const int recipientCompanyNameButtonInfo = 2131230968;
			
			// aapt resource value: 0x7f0800f9
			public const int recipientDateButton = 2131230969;
			
			// aapt resource value: 0x7f0800fa
			public const int recipientDateButtonInfo = 2131230970;
			
			// aapt resource value: 0x7f0800fb
			public const int recipientFullNameButton = 2131230971;
			
			// aapt resource value: 0x7f0800fc
			public const int recipientFullNameButtonInfo = 2131230972;
			
			// aapt resource value: 0x7f0800fd
			public const int recipientPositionButton = 2131230973;
			
			// aapt resource value: 0x7f0800fe
			public const int recipientPositionButtonInfo = 2131230974;
			
			// aapt resource value: 0x7f0800ff
			public const int recipientTimeButton = 2131230975;
			
			// aapt resource value: 0x7f080100
			public const int recipientTimeButtonInfo = 2131230976;
			
			// aapt resource value: 0x7f080101
			public const int saving = 2131230977;
			
			// aapt resource value: 0x7f080102
			public const int SearchFilterTextBox = 2131230978;
			
			// aapt resource value: 0x7f080103
			public const int senderDateButton = 2131230979;
			
			// aapt resource value: 0x7f080104
			public const int senderDateButtonInfo = 2131230980;
			
			// aapt resource value: 0x7f080105
			public const int SenderHeader = 2131230981;
			
			// aapt resource value: 0x7f080106
			public const int senderTimeButton = 2131230982;
			
			// aapt resource value: 0x7f080107
			public const int senderTimeButtonInfo = 2131230983;
			
			// aapt resource value: 0x7f080108
			public const int subtitle1 = 2131230984;
			
			// aapt resource value: 0x7f080109
			public const int SubTitle1Text = 2131230985;
			
			// aapt resource value: 0x7f08010a
			public const int subtitle2 = 2131230986;
			
			// aapt resource value: 0x7f08010b
			public const int SubTitle2Text = 2131230987;
			
			// aapt resource value: 0x7f08010c
			public const int TextBarCode = 2131230988;
			
			// aapt resource value: 0x7f08010d
			public const int TextComments = 2131230989;
			
			// aapt resource value: 0x7f08010e
			public const int TextCommentsCaption = 2131230990;
			
			// aapt resource value: 0x7f08010f
			public const int TextCustomerName = 2131230991;
			
			// aapt resource value: 0x7f080110
			public const int TextCustomerNameCaption = 2131230992;
			
			// aapt resource value: 0x7f080111
			public const int TextCustomerPhone = 2131230993;
			
			// aapt resource value: 0x7f080112
			public const int TextCustomerStatus = 2131230994;
			
			// aapt resource value: 0x7f080113
			public const int TextDeliveryDirection = 2131230995;
			
			// aapt resource value: 0x7f080114
			public const int TextDeliveryInfoCaption = 2131230996;
			
			// aapt resource value: 0x7f080115
			public const int TextDeliveryPaymentType = 2131230997;
			
			// aapt resource value: 0x7f080116
			public const int TextDeliveryType = 2131230998;
			
			// aapt resource value: 0x7f080117
			public const int TextDispatchNumber = 2131230999;
			
			// aapt resource value: 0x7f080118
			public const int TextNotifycationName = 2131231000;
			
			// aapt resource value: 0x7f080119
			public const int TextPhysicalWeight = 2131231001;
			
			// aapt resource value: 0x7f08011a
			public const int TextPickupDate = 2131231002;
			
			// aapt resource value: 0x7f08011b
			public const int TextReceiverAddress = 2131231003;
			
			// aapt resource value: 0x7f08011c
			public const int TextReceiverCompany = 2131231004;
			
			// aapt resource value: 0x7f08011d
			public const int TextReceiverContactPerson = 2131231005;
			
			// aapt resource value: 0x7f08011e
			public const int TextReceiverInfoCaption = 2131231006;
			
			// aapt resource value: 0x7f08011f
			public const int TextReceiverPhone = 2131231007;
			
			// aapt resource value: 0x7f080120
			public const int TextReceiverPhoneButton = 2131231008;
			
			// aapt resource value: 0x7f080121
			public const int TextSenderAddress = 2131231009;
			
			// aapt resource value: 0x7f080122
			public const int TextSenderCompany = 2131231010;
			
			// aapt resource value: 0x7f080123
			public const int TextSenderContactPerson = 2131231011;
			
			// aapt resource value: 0x7f080124
			public const int TextSenderInfoCaption = 2131231012;
			
			// aapt resource value: 0x7f080125
			public const int TextSenderPhone = 2131231013;
			
			// aapt resource value: 0x7f080126
			public const int TextSenderPhoneButton = 2131231014;
			
			// aapt resource value: 0x7f080127
			public const int TextServiceType = 2131231015;
			
			// aapt resource value: 0x7f080128
			public const int TextView = 2131231016;
			
			// aapt resource value: 0x7f080129
			public const int textViewBarCode = 2131231017;
			
			// aapt resource value: 0x7f08012a
			public const int textViewCargoWeigh = 2131231018;
			
			// aapt resource value: 0x7f08012b
			public const int textViewComments = 2131231019;
			
			// aapt resource value: 0x7f08012c
			public const int textViewCustomerName = 2131231020;
			
			// aapt resource value: 0x7f08012d
			public const int textViewCustomerPhone = 2131231021;
			
			// aapt resource value: 0x7f08012e
			public const int textViewCustomerStatus = 2131231022;
			
			// aapt resource value: 0x7f08012f
			public const int textViewDeliveryDirection = 2131231023;
			
			// aapt resource value: 0x7f080130
			public const int textViewDispatchNumber = 2131231024;
			
			// aapt resource value: 0x7f080131
			public const int textViewPaymentType = 2131231025;
			
			// aapt resource value: 0x7f080132
			public const int textViewPickupDate = 2131231026;
			
			// aapt resource value: 0x7f080133
			public const int textViewReceiptName = 2131231027;
			
			// aapt resource value: 0x7f080134
			public const int textViewRecipientAddress = 2131231028;
			
			// aapt resource value: 0x7f080135
			public const int textViewRecipientCompany = 2131231029;
			
			// aapt resource value: 0x7f080136
			public const int textViewRecipientContactPerson = 2131231030;
			
			// aapt resource value: 0x7f080137
			public const int textViewRecipientPhone = 2131231031;
			
			// aapt resource value: 0x7f080138
			public const int textViewSenderAddress = 2131231032;
			
			// aapt resource value: 0x7f080139
			public const int textViewSenderCompany = 2131231033;
			
			// aapt resource value: 0x7f08013a
			public const int textViewSenderContactPerson = 2131231034;
			
			// aapt resource value: 0x7f08013b
			public const int textViewSenderPhone = 2131231035;
			
			// aapt resource value: 0x7f08013c
			public const int textViewService = 2131231036;
			
			// aapt resource value: 0x7f08013d
			public const int textViewType = 2131231037;
			
			// aapt resource value: 0x7f08013e
			public const int title = 2131231038;
			
			// aapt resource value: 0x7f08013f
			public const int titleCommnets = 2131231039;
			
			// aapt resource value: 0x7f080140
			public const int titleCustomer = 2131231040;
			
			// aapt resource value: 0x7f080141
			public const int titleRecipientInfo = 2131231041;
			
			// aapt resource value: 0x7f080142
			public const int titleSenderInfo = 2131231042;
			
			// aapt resource value: 0x7f080143
			public const int titleShipmentDetails = 2131231043;
			
			// aapt resource value: 0x7f080144
			public const int TitleText = 2131231044;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			// aapt resource value: 0x7f030000
			public const int ActionBarAccept = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int ActionBarSave = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int ActionButton = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int Auth = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int AuthPreferences = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int BaseDeliveryDetails = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int BaseDeliveryList = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int BaseDeliveryListItem = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int Calculator = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int CalculatorTariffs = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int CameraOverlay = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int CitySelectorList = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int CitySelectorListItem = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int CitySelectorMainButton = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int CompletedDeliveryDetails = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int CompletedDeliveryDetailsEditor = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int CompletedDeliveryList = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int CompletedDeliveryListItem = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int DeliveryListItem = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int ListNew = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int Login = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int Main = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int MainButton = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int NewDeliveryList = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int NewDeliveryListItem = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int Preferences = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int ReasonList = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int ReasonListItem = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int SimpleTextDialog = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int SuperDeliveryEditor = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int SuperDeliveryEditorButton = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int SuperDeliveryList = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int SuperDeliveryListItem = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int TariffItem = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int Test = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int TestList = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int TestListRow = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int zxingscanneractivitylayout = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int zxingscannerfragmentlayout = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int ActivityCompleteDelivery = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int ActivityDeliveryDetails = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int ActivityDeliveryList = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int BigEmptyMarker = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int CalculatorLayout = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int CalculatorTariffsContent = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int CalculatorTariffsItem = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int CitySelectorItemList = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int CitySelectorLayoutList = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int CompleteDeliveryDetails = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int deliveryitem = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int DeliveryList = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int DeliveryObjectListItem = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int ListDeliveryItem = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int MyView = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int NewDeliveryDetails = 2130903094;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Menu
		{
			// aapt resource value: 0x7f070000
			public const int SuperDeliveryEditorActionBar = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int SuperDeliveryListActionBar = 2131165185;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public class Raw
		{
			// aapt resource value: 0x7f040000
			public const int Notify = 2130968576;
			
			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw()
			{
			}
		}
		
		public class String
		{
			// aapt resource value: 0x7f060002
			public const int ApplicationName = 2131099650;
			
			// aapt resource value: 0x7f060006
			public const int CancelText = 2131099654;
			
			// aapt resource value: 0x7f060000
			public const int Hello = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int Hello1 = 2131099649;
			
			// aapt resource value: 0x7f060004
			public const int LoginDescription = 2131099652;
			
			// aapt resource value: 0x7f060003
			public const int LoginTitle = 2131099651;
			
			// aapt resource value: 0x7f060007
			public const int OKText = 2131099655;
			
			// aapt resource value: 0x7f060005
			public const int SetText = 2131099653;
			
			// aapt resource value: 0x7f060008
			public const int application_cancel_button_caption = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int application_ok_button_caption = 2131099657;
			
			// aapt resource value: 0x7f06000a
			public const int applicationOkButtonCaption = 2131099658;
			
			// aapt resource value: 0x7f06000b
			public const int cancel = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int ok = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public const int ok_title = 2131099661;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Style
		{
			// aapt resource value: 0x7f050000
			public const int FlatButton = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int Theme_Splash = 2131034113;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
