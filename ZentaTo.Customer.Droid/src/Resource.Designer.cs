#pragma warning disable 1591

namespace ZentaTo.Customer.Droid {
  public partial class Resource {
    
    public partial class Animation {
      
      public const int enter_from_bottom = 2130772012;
      
      public const int enter_from_top = 2130772013;
      
      public const int exit_to_bottom = 2130772014;
      
      public const int exit_to_top = 2130772015;
      
      public const int expand = 2130772016;
      
      public const int fade_in = 2130772017;
      
      public const int fade_in_out = 2130772018;
      
      public const int fade_out = 2130772019;
      
      public const int finish_withtransition = 2130772020;
      
      public const int hold_Left = 2130772021;
      
      public const int Left_in = 2130772008;
      
      public const int Right_out = 2130772011;
      
      public const int right_slide_out = 2130772022;
      
      public const int shrink = 2130772023;
      
      public const int slide_from_right = 2130772024;
      
      public const int slide_in_right = 2130772025;
      
      public const int slide_out_left = 2130772026;
      
      public const int slide_to_left = 2130772027;
      
      public const int stay_there = 2130772028;
    }
    
    public partial class Color {
      
      public const int baseColorTxt = 2131099648;
      
      public const int cardTitleTxt = 2131099649;
      
      public const int green = 2131099650;
      
      public const int green_500 = 2131099651;
      
      public const int orange_500 = 2131099652;
      
      public const int zentato_orange = 2131099653;
    }
    
    public partial class Dimension {
      
      public const int default_button_text_size = 2131165184;
      
      public const int pager_spacing = 2131165185;
    }
    
    public partial class Drawable {
      
      public const int amex_h = 2131230720;
      
      public const int button_background = 2131230721;
      
      public const int card_default_h = 2131230722;
      
      public const int filter_status_approved = 2131230723;
      
      public const int filter_status_denied = 2131230724;
      
      public const int filter_status_pending = 2131230725;
      
      public const int from_wallet_h = 2131230726;
      
      public const int ic_action_bar_card_back = 2131230727;
      
      public const int ic_card_chip = 2131230728;
      
      public const int ic_main_menu_card = 2131230729;
      
      public const int ic_main_menu_wallet = 2131230730;
      
      public const int ic_tab_account_live = 2131230731;
      
      public const int ic_tab_balance_live = 2131230732;
      
      public const int ic_tab_qr_live = 2131230733;
      
      public const int ic_tab_tamjeta_live = 2131230734;
      
      public const int ic_tag_green = 2131230735;
      
      public const int ic_wrongtoken = 2131230736;
      
      public const int mastercard_h = 2131230737;
      
      public const int statusbar_icon = 2131230738;
      
      public const int tag_balance_block_h = 2131231021;
      
      public const int tag_expired_h = 2131231022;
      
      public const int tag_limit_balance_h = 2131231037;
      
      public const int view_background_border = 2131231038;
      
      public const int zentato_anull = 2131231039;
      
      public const int zentato_returns_empty = 2131231040;
    }
    
    public partial class Id {
      
      public const int ActivateButton = 2131361792;
      
      public const int activateClientProgressBar = 2131361849;
      
      public const int add_card_button = 2131361850;
      
      public const int AliasTextView = 2131361793;
      
      public const int amountTextView = 2131361851;
      
      public const int ampMainp = 2131361852;
      
      public const int BackButton = 2131361794;
      
      public const int BackgroundImageView = 2131361796;
      
      public const int BackImageView = 2131361795;
      
      public const int backImageView = 2131361853;
      
      public const int bottomDots = 2131361854;
      
      public const int bottomNavFrameLayout = 2131361855;
      
      public const int bt_back = 2131361856;
      
      public const int btn_autopay = 2131361893;
      
      public const int btn_back = 2131361894;
      
      public const int btn_cancel = 2131361895;
      
      public const int btn_cancelpay = 2131361896;
      
      public const int btn_change = 2131361897;
      
      public const int btn_change_phone_number = 2131361898;
      
      public const int btn_close = 2131361899;
      
      public const int btn_confirmpay = 2131361900;
      
      public const int btn_delete = 2131361901;
      
      public const int btn_edit_user = 2131361902;
      
      public const int btn_forgot_password = 2131361903;
      
      public const int btn_have_account = 2131361904;
      
      public const int btn_p2p = 2131361905;
      
      public const int btn_question = 2131361906;
      
      public const int btn_save_medio_pago = 2131361907;
      
      public const int btn_scan = 2131361908;
      
      public const int btn_verify_customer = 2131361909;
      
      public const int btnAccept = 2131361857;
      
      public const int btnAcceptTransaction = 2131361858;
      
      public const int btnAddBankAccount = 2131361859;
      
      public const int btnAddCards = 2131361860;
      
      public const int btnBack = 2131361861;
      
      public const int btnback = 2131361910;
      
      public const int btnCancel = 2131361862;
      
      public const int btnCancelar = 2131361864;
      
      public const int btnCancelTransacion = 2131361863;
      
      public const int btnChange = 2131361865;
      
      public const int btnClose = 2131361866;
      
      public const int btnContacts = 2131362450;
      
      public const int btnContinue = 2131361867;
      
      public const int btnD = 2131361868;
      
      public const int btnDelete = 2131361869;
      
      public const int btnDone = 2131361870;
      
      public const int btnEditCard = 2131361871;
      
      public const int btnFingerPrint = 2131361872;
      
      public const int btnFingerprint = 2131361873;
      
      public const int btnForgot = 2131361874;
      
      public const int btnLlamada = 2131361875;
      
      public const int btnLogin = 2131361877;
      
      public const int btnLogOut = 2131361876;
      
      public const int btnNo = 2131361878;
      
      public const int btnOk = 2131361879;
      
      public const int btnPass = 2131361880;
      
      public const int btnPleaseCard = 2131361881;
      
      public const int btnQr = 2131361882;
      
      public const int btnReenter = 2131361883;
      
      public const int btnRegister = 2131361884;
      
      public const int btnSave = 2131361885;
      
      public const int btnScan = 2131361886;
      
      public const int btnSms = 2131361887;
      
      public const int btnTerm = 2131361888;
      
      public const int btnTransfer = 2131361889;
      
      public const int btnVerificate = 2131361890;
      
      public const int btnWhereCvvData = 2131361891;
      
      public const int btnYes = 2131361892;
      
      public const int button_continue = 2131361919;
      
      public const int button_reinstall = 2131361920;
      
      public const int buttonCancel = 2131361911;
      
      public const int buttonCheckReferral = 2131361912;
      
      public const int buttonRegister = 2131361913;
      
      public const int buttonSendEmail = 2131361914;
      
      public const int buttonSendSms = 2131361915;
      
      public const int buttonShareDetails = 2131361916;
      
      public const int buttonSharedPaymentLink = 2131361917;
      
      public const int buttonViewVoucher = 2131361918;
      
      public const int callButton = 2131361921;
      
      public const int cancelButton = 2131361922;
      
      public const int cancelButton2 = 2131361923;
      
      public const int card_list = 2131361925;
      
      public const int card_view = 2131361926;
      
      public const int cardB = 2131361924;
      
      public const int CardLogoImageView = 2131361797;
      
      public const int changeButton = 2131361927;
      
      public const int changePhoneFingerprintButton = 2131361928;
      
      public const int changePhoneHeaderTitle = 2131361929;
      
      public const int clSwitch = 2131361930;
      
      public const int cly_payment_method = 2131361931;
      
      public const int companyNameText = 2131361932;
      
      public const int con_currency_selection = 2131361933;
      
      public const int constraintTextFields = 2131361934;
      
      public const int container = 2131361935;
      
      public const int containerCardView = 2131361936;
      
      public const int containerCity = 2131361937;
      
      public const int containerDenied = 2131361938;
      
      public const int containerProvince = 2131361939;
      
      public const int content = 2131361940;
      
      public const int content_frame = 2131361941;
      
      public const int copyText = 2131361942;
      
      public const int counter = 2131361943;
      
      public const int counterTxt = 2131361944;
      
      public const int customerText = 2131361945;
      
      public const int cvCard = 2131361946;
      
      public const int DeleteButton = 2131361798;
      
      public const int diferedPayment = 2131361947;
      
      public const int digitFourTxt = 2131361948;
      
      public const int digitOneRelativeLayout = 2131361949;
      
      public const int digitOneTxt = 2131361950;
      
      public const int digits = 2131361953;
      
      public const int digitsLayout = 2131361954;
      
      public const int digitThreeTxt = 2131361951;
      
      public const int digitTwoTxt = 2131361952;
      
      public const int downloadButton = 2131361955;
      
      public const int edit_number = 2131361971;
      
      public const int editAccountNumber = 2131361956;
      
      public const int editCity = 2131361957;
      
      public const int editCountry = 2131361958;
      
      public const int editCurrency = 2131361959;
      
      public const int editDepartment = 2131361960;
      
      public const int editDirection = 2131361961;
      
      public const int editNameBank = 2131361962;
      
      public const int editNameDocument = 2131361963;
      
      public const int editNameOwner = 2131361964;
      
      public const int editNumber = 2131361965;
      
      public const int editPhone = 2131361966;
      
      public const int editTextKey = 2131361967;
      
      public const int editTextSend = 2131361968;
      
      public const int editTipoDocument = 2131361969;
      
      public const int editTypeAccount = 2131361970;
      
      public const int edt_alias = 2131361997;
      
      public const int edt_amount = 2131361998;
      
      public const int edt_city = 2131361999;
      
      public const int edt_country = 2131362000;
      
      public const int edt_currency_amount = 2131362001;
      
      public const int edt_email = 2131362002;
      
      public const int edt_identification = 2131362003;
      
      public const int edt_lastname = 2131362004;
      
      public const int edt_phone = 2131362005;
      
      public const int edt_phone_number = 2131362006;
      
      public const int edt_reference = 2131362007;
      
      public const int edt_state = 2131362008;
      
      public const int edt_user_name = 2131362009;
      
      public const int edtAlias = 2131361972;
      
      public const int edtAmount = 2131361973;
      
      public const int edtAmountP2p = 2131361974;
      
      public const int edtBirthday = 2131361975;
      
      public const int edtCardHolder = 2131361977;
      
      public const int edtCardNumber = 2131361978;
      
      public const int edtCity = 2131361979;
      
      public const int edtCountry = 2131361980;
      
      public const int edtCVV = 2131361976;
      
      public const int edtCvv = 2131361981;
      
      public const int edtEmail = 2131361982;
      
      public const int edtExpiration = 2131361983;
      
      public const int edtHolder = 2131361984;
      
      public const int edtIdentification = 2131361985;
      
      public const int edtLastName = 2131361986;
      
      public const int edtName = 2131361987;
      
      public const int edtOldPassword = 2131361988;
      
      public const int edtOldPasswordLayout = 2131361989;
      
      public const int edtPassword = 2131361990;
      
      public const int edtPasswordLayout = 2131361991;
      
      public const int edtPromoCode = 2131361992;
      
      public const int edtProvince = 2131361993;
      
      public const int edtRepeatPassword = 2131361994;
      
      public const int edtRepeatPasswordLayout = 2131361995;
      
      public const int edtSearch = 2131361996;
      
      public const int enterCodeTxt = 2131362010;
      
      public const int errorTextTv = 2131362011;
      
      public const int etBalance = 2131362012;
      
      public const int etCVVEdit = 2131362013;
      
      public const int etExpirationDate = 2131362014;
      
      public const int etExpirationDateEdit = 2131362015;
      
      public const int etLabel = 2131362016;
      
      public const int etName = 2131362017;
      
      public const int etTerms = 2131362018;
      
      public const int expandable_layout = 2131362019;
      
      public const int ExplanationTextView = 2131361799;
      
      public const int fabReferralFacebook = 2131362020;
      
      public const int fabReferralInstagram = 2131362021;
      
      public const int fabReferralShareLink = 2131362022;
      
      public const int fabReferralTwitter = 2131362023;
      
      public const int flWallets = 2131362024;
      
      public const int footerImg = 2131362025;
      
      public const int fpsp_cancel_button = 2131362026;
      
      public const int fpsp_img_arrow_right = 2131362027;
      
      public const int fpsp_img_category = 2131362028;
      
      public const int fpsp_number_tax = 2131362029;
      
      public const int fpsp_number_tip = 2131362030;
      
      public const int fpsp_send_button = 2131362031;
      
      public const int fpsp_textview_currency = 2131362032;
      
      public const int fpsp_textview_send = 2131362033;
      
      public const int fpsp_textview_store = 2131362034;
      
      public const int fpsp_textview_store_name = 2131362035;
      
      public const int fpsp_textview_total_amount = 2131362036;
      
      public const int fpsp_textview_transactiondate = 2131362037;
      
      public const int fpsp_total_amount = 2131362038;
      
      public const int fragment_container = 2131362039;
      
      public const int frameAdd = 2131362040;
      
      public const int frameInterval = 2131362041;
      
      public const int gift_card_divider = 2131362042;
      
      public const int gift_card_more_button = 2131362043;
      
      public const int gift_card_see_more_button = 2131362044;
      
      public const int gift_card_text = 2131362045;
      
      public const int gift_card_view = 2131362046;
      
      public const int gift_cards_button = 2131362047;
      
      public const int grandTotalText = 2131362048;
      
      public const int have_data_view = 2131362049;
      
      public const int headerTitle2 = 2131362050;
      
      public const int headerTitle3 = 2131362051;
      
      public const int HolderTextView = 2131361800;
      
      public const int homeContent = 2131362052;
      
      public const int ibtn_close = 2131362053;
      
      public const int icCheck = 2131362054;
      
      public const int IconTagStatus = 2131361802;
      
      public const int image_logo = 2131362061;
      
      public const int imageFingerPrint = 2131362055;
      
      public const int imageGift = 2131362056;
      
      public const int imageScan = 2131362057;
      
      public const int imageViewBack = 2131362058;
      
      public const int imageViewClose = 2131362059;
      
      public const int imageViewStatus = 2131362060;
      
      public const int img_bank = 2131362076;
      
      public const int img_card = 2131362077;
      
      public const int img_chevron = 2131362078;
      
      public const int img_indicator = 2131362079;
      
      public const int img_receiver = 2131362080;
      
      public const int img_sender = 2131362081;
      
      public const int imgBack = 2131362062;
      
      public const int imgBank = 2131362063;
      
      public const int imgCamera = 2131362064;
      
      public const int imgCard = 2131362065;
      
      public const int imgCardType = 2131362066;
      
      public const int imgCenter = 2131362067;
      
      public const int imgDefaultCardEdit = 2131362068;
      
      public const int imgLogo = 2131362069;
      
      public const int imgPayment = 2131362070;
      
      public const int imgPhoto = 2131362071;
      
      public const int imgReceiver = 2131362072;
      
      public const int imgSender = 2131362073;
      
      public const int imgViewQR = 2131362074;
      
      public const int imgWrongToken = 2131362075;
      
      public const int imv_select_currency = 2131362082;
      
      public const int inputlayout_email = 2131362084;
      
      public const int inputlayout_phone_email = 2131362085;
      
      public const int inputPassword = 2131362083;
      
      public const int insertCodeSmsText = 2131362086;
      
      public const int interestText = 2131362087;
      
      public const int iv_amount_edit = 2131362096;
      
      public const int iv_icon = 2131362097;
      
      public const int iv_tax_edit = 2131362098;
      
      public const int iv_tip_edit = 2131362099;
      
      public const int IVAText = 2131361801;
      
      public const int ivBank = 2131362088;
      
      public const int ivDetailBack = 2131362089;
      
      public const int IvFile = 2131361803;
      
      public const int ivGift = 2131362090;
      
      public const int ivImageGift = 2131362091;
      
      public const int ivStatusEdit = 2131362092;
      
      public const int ivStoreImage = 2131362093;
      
      public const int ivTop = 2131362094;
      
      public const int ivType = 2131362095;
      
      public const int labelCode = 2131362100;
      
      public const int labelCountries = 2131362101;
      
      public const int labelPutFingerPrint = 2131362102;
      
      public const int layout_content = 2131362105;
      
      public const int layout_top = 2131362106;
      
      public const int layoutBalance = 2131362103;
      
      public const int layoutContent = 2131362104;
      
      public const int layoutcurrency = 2131362107;
      
      public const int lblTotalUses = 2131362108;
      
      public const int linCode = 2131362109;
      
      public const int ll_amount_currency = 2131362110;
      
      public const int ll_autopay_container = 2131362111;
      
      public const int ll_btn_change_to_autopay = 2131362112;
      
      public const int ll_btn_change_to_p2p = 2131362113;
      
      public const int ll_containers_amounts = 2131362114;
      
      public const int ll_edt_amount = 2131362115;
      
      public const int ll_save_medio_pago = 2131362116;
      
      public const int ll_tax_container = 2131362117;
      
      public const int ll_tip_container = 2131362118;
      
      public const int ll_title = 2131362119;
      
      public const int loadCardsConstraintLayout = 2131362120;
      
      public const int ly_search = 2131362127;
      
      public const int lyCurrency = 2131362121;
      
      public const int lyEdtAmount = 2131362122;
      
      public const int lyHeader = 2131362123;
      
      public const int lyReference = 2131362124;
      
      public const int lyRegisterCard = 2131362125;
      
      public const int lySearch = 2131362126;
      
      public const int lyt_hide = 2131362128;
      
      public const int LyViewContent = 2131361804;
      
      public const int mainLay = 2131362129;
      
      public const int mainLayout = 2131362130;
      
      public const int mainLinearLayout = 2131362131;
      
      public const int moneyLayout = 2131362132;
      
      public const int movementTextView = 2131362133;
      
      public const int my_card_divider = 2131362134;
      
      public const int my_card_text = 2131362135;
      
      public const int nav_transaction = 2131362136;
      
      public const int navigation = 2131362137;
      
      public const int navigation_Account_view = 2131362138;
      
      public const int navigation_Main_view = 2131362139;
      
      public const int navigation_myaccount = 2131362142;
      
      public const int navigation_Purchases_view = 2131362140;
      
      public const int navigation_SendTransfer_view = 2131362141;
      
      public const int navigation_sentTransfer = 2131362143;
      
      public const int navigation_transactions = 2131362144;
      
      public const int PanTextView = 2131361805;
      
      public const int passwordEditText = 2131362145;
      
      public const int passwordInputWidget = 2131362146;
      
      public const int payoutTextView = 2131362147;
      
      public const int progress = 2131362148;
      
      public const int progressBar = 2131362149;
      
      public const int progressGPS = 2131362150;
      
      public const int props_con_ly = 2131362151;
      
      public const int ratWithoutTaxText = 2131362152;
      
      public const int rechargeWalletTextView = 2131362154;
      
      public const int recycle_favourites = 2131362155;
      
      public const int recycler = 2131362156;
      
      public const int recycler_view = 2131362158;
      
      public const int recyclerView = 2131362157;
      
      public const int recyclerview = 2131362159;
      
      public const int refresh_favourites = 2131362160;
      
      public const int relativeNoInternet = 2131362161;
      
      public const int renewWalletTextView = 2131362162;
      
      public const int reSendSmsButton = 2131362153;
      
      public const int rlCard = 2131362163;
      
      public const int rlClose = 2131362164;
      
      public const int rlHeaderEditCard = 2131362165;
      
      public const int rlHome = 2131362166;
      
      public const int rootMainMenu = 2131362167;
      
      public const int scan_card_button = 2131362168;
      
      public const int ScrollView1 = 2131361806;
      
      public const int ScrollView2 = 2131361807;
      
      public const int SelectMenuRadioGroup = 2131361808;
      
      public const int sendFragment = 2131362169;
      
      public const int serviceText = 2131362170;
      
      public const int spaceRecharge2 = 2131362171;
      
      public const int spaceRecharge3 = 2131362172;
      
      public const int StatusTextView = 2131361809;
      
      public const int stubInfo = 2131362173;
      
      public const int subtotalText = 2131362174;
      
      public const int sw = 2131362175;
      
      public const int swButtonPayDefault = 2131362176;
      
      public const int swCards = 2131362177;
      
      public const int swipe_refresh_layout = 2131362178;
      
      public const int tabs = 2131362179;
      
      public const int taxText = 2131362180;
      
      public const int text_error = 2131362204;
      
      public const int textDiffered = 2131362181;
      
      public const int textEdit = 2131362182;
      
      public const int textInputLayoutSend = 2131362183;
      
      public const int textInstant = 2131362184;
      
      public const int textStoreName = 2131362185;
      
      public const int textTitle = 2131362186;
      
      public const int textView23 = 2131362187;
      
      public const int textView_message = 2131362203;
      
      public const int textViewAuthorization = 2131362188;
      
      public const int textViewAuthorizationText = 2131362189;
      
      public const int textViewKeyType = 2131362190;
      
      public const int textViewNumberTransaction = 2131362191;
      
      public const int textViewNumberTransactionText = 2131362192;
      
      public const int textViewPaymentDeferred = 2131362193;
      
      public const int textViewPaymentDeferredText = 2131362194;
      
      public const int textViewPaymentType = 2131362195;
      
      public const int textViewPaymentTypeText = 2131362196;
      
      public const int textViewPhoneNumber = 2131362197;
      
      public const int textViewStoreName = 2131362198;
      
      public const int textviewTitleStatus = 2131362205;
      
      public const int textViewTransactionType = 2131362199;
      
      public const int textViewTransactionTypeText = 2131362200;
      
      public const int textViewVoucherTransactionText = 2131362201;
      
      public const int textViewZentatoVoucher = 2131362202;
      
      public const int tiAliasEdit = 2131362206;
      
      public const int tiCardHolderEdit = 2131362208;
      
      public const int tiCVVEdit = 2131362207;
      
      public const int tiExpirationDateEdit = 2131362209;
      
      public const int tilAlias = 2131362211;
      
      public const int tilBalance = 2131362212;
      
      public const int tilCardNumber = 2131362213;
      
      public const int tilCvv = 2131362214;
      
      public const int tilExpiration = 2131362215;
      
      public const int tilExpirationDate = 2131362216;
      
      public const int tilHolder = 2131362217;
      
      public const int tilName = 2131362218;
      
      public const int tilPassword = 2131362219;
      
      public const int tilTerms = 2131362220;
      
      public const int tipText = 2131362221;
      
      public const int tiR761 = 2131362210;
      
      public const int totalText = 2131362222;
      
      public const int tv_address = 2131362244;
      
      public const int tv_amount = 2131362245;
      
      public const int tv_annulmentText = 2131362246;
      
      public const int tv_auth = 2131362247;
      
      public const int tv_autorization = 2131362248;
      
      public const int tv_base = 2131362249;
      
      public const int tv_base_0 = 2131362251;
      
      public const int tv_baseText = 2131362250;
      
      public const int tv_brand = 2131362252;
      
      public const int tv_bto = 2131362253;
      
      public const int tv_city = 2131362254;
      
      public const int tv_commerce = 2131362255;
      
      public const int tv_commerceText = 2131362256;
      
      public const int tv_commerseName = 2131362257;
      
      public const int tv_company_code = 2131362258;
      
      public const int tv_company_name = 2131362259;
      
      public const int tv_contact = 2131362260;
      
      public const int tv_copyText = 2131362261;
      
      public const int tv_currency_base_0 = 2131362262;
      
      public const int tv_currency_bto = 2131362263;
      
      public const int tv_currency_interest = 2131362264;
      
      public const int tv_currency_iva = 2131362265;
      
      public const int tv_currency_rate = 2131362266;
      
      public const int tv_currency_services = 2131362267;
      
      public const int tv_currency_subtotal = 2131362268;
      
      public const int tv_currency_tip = 2131362269;
      
      public const int tv_currency_total = 2131362270;
      
      public const int tv_customer = 2131362271;
      
      public const int tv_customer_reference = 2131362272;
      
      public const int tv_date = 2131362273;
      
      public const int tv_discTax = 2131362274;
      
      public const int tv_discTaxText = 2131362275;
      
      public const int tv_email_label = 2131362276;
      
      public const int tv_error_label = 2131362277;
      
      public const int tv_error_reference_customer = 2131362278;
      
      public const int tv_first_id = 2131362279;
      
      public const int tv_four = 2131362280;
      
      public const int tv_header = 2131362281;
      
      public const int tv_header_label = 2131362282;
      
      public const int tv_hour = 2131362283;
      
      public const int tv_info = 2131362284;
      
      public const int tv_info_digit = 2131362285;
      
      public const int tv_interest = 2131362286;
      
      public const int tv_iva = 2131362287;
      
      public const int tv_medio_pago = 2131362288;
      
      public const int tv_name = 2131362289;
      
      public const int tv_one = 2131362290;
      
      public const int tv_pan = 2131362291;
      
      public const int tv_phone = 2131362292;
      
      public const int tv_purchase = 2131362293;
      
      public const int tv_purchaseText = 2131362294;
      
      public const int tv_rat_without_tax = 2131362296;
      
      public const int tv_rate = 2131362297;
      
      public const int tv_ratWithTaxText = 2131362295;
      
      public const int tv_reference = 2131362298;
      
      public const int tv_reference_number = 2131362301;
      
      public const int tv_referenceCustomer = 2131362299;
      
      public const int tv_referenceText = 2131362300;
      
      public const int tv_services = 2131362302;
      
      public const int tv_sloganFind = 2131362303;
      
      public const int tv_subtotal = 2131362304;
      
      public const int tv_subtotalText = 2131362305;
      
      public const int tv_tax = 2131362306;
      
      public const int tv_taxText = 2131362307;
      
      public const int tv_terminal = 2131362308;
      
      public const int tv_terminalText = 2131362309;
      
      public const int tv_three = 2131362310;
      
      public const int tv_tip = 2131362311;
      
      public const int tv_tipText = 2131362312;
      
      public const int tv_title = 2131362313;
      
      public const int tv_title_reference_customer = 2131362314;
      
      public const int tv_total = 2131362315;
      
      public const int tv_two = 2131362316;
      
      public const int tvAcceptTransaction = 2131362223;
      
      public const int tvAlias = 2131362224;
      
      public const int tvAmount = 2131362225;
      
      public const int tvAmountDec = 2131362226;
      
      public const int tvAmountInt = 2131362227;
      
      public const int tvAmountString = 2131362228;
      
      public const int tvCardNumberEdit = 2131362229;
      
      public const int tvCurrency = 2131362230;
      
      public const int tvCvvVerification = 2131362231;
      
      public const int tvDefaultLabelEdit = 2131362232;
      
      public const int tvFeatures = 2131362233;
      
      public const int tvInfo = 2131362234;
      
      public const int tvlinkExpires = 2131362317;
      
      public const int tvMessage = 2131362235;
      
      public const int tvMissingData = 2131362236;
      
      public const int tvSelectedCurrency = 2131362237;
      
      public const int tvStatus = 2131362238;
      
      public const int tvStatusEdit = 2131362239;
      
      public const int tvSymbol = 2131362240;
      
      public const int tvTransactionDate = 2131362241;
      
      public const int tvViewTerms = 2131362242;
      
      public const int tvWhereCvvData = 2131362243;
      
      public const int txt_check_review = 2131362389;
      
      public const int txt_contact_support = 2131362390;
      
      public const int txt_currency = 2131362391;
      
      public const int txt_currency_symbol = 2131362392;
      
      public const int txt_digit1 = 2131362393;
      
      public const int txt_digit2 = 2131362394;
      
      public const int txt_digit3 = 2131362395;
      
      public const int txt_digit4 = 2131362396;
      
      public const int txt_header = 2131362397;
      
      public const int txt_receiver_fullname = 2131362398;
      
      public const int txt_reject = 2131362399;
      
      public const int txt_sender_fullname = 2131362400;
      
      public const int txt_support = 2131362401;
      
      public const int txt_terms = 2131362402;
      
      public const int txt_terms2 = 2131362403;
      
      public const int txt_transaction_dateTime = 2131362404;
      
      public const int txt_we_send_sms = 2131362405;
      
      public const int txtAccept = 2131362318;
      
      public const int txtAddressText = 2131362319;
      
      public const int TxtAmount = 2131361810;
      
      public const int txtAmountValue = 2131362320;
      
      public const int txtAuthorizationText = 2131362321;
      
      public const int txtAuthorizationValue = 2131362322;
      
      public const int txtBalance = 2131362323;
      
      public const int txtBankAccount = 2131362324;
      
      public const int txtBaseText = 2131362325;
      
      public const int txtBaseTitle = 2131362326;
      
      public const int txtBrandText = 2131362327;
      
      public const int txtCapacity = 2131362328;
      
      public const int txtCapacityDigit = 2131362329;
      
      public const int TxtCardDescription = 2131361811;
      
      public const int TxtCardId = 2131361812;
      
      public const int TxtCardName = 2131361813;
      
      public const int TxtCardPan = 2131361814;
      
      public const int txtCards = 2131362330;
      
      public const int TxtCardStatus = 2131361815;
      
      public const int txtCenter = 2131362331;
      
      public const int txtClose = 2131362332;
      
      public const int txtCode = 2131362333;
      
      public const int txtCommerceText = 2131362334;
      
      public const int txtCommerceTilte = 2131362335;
      
      public const int txtCompanyCodeText = 2131362336;
      
      public const int txtCounter = 2131362337;
      
      public const int txtCurrency = 2131362338;
      
      public const int txtCustomerText = 2131362339;
      
      public const int txtDate = 2131362340;
      
      public const int txtDateText = 2131362341;
      
      public const int txtDateValue = 2131362342;
      
      public const int txtDetailedInformation = 2131362343;
      
      public const int txtEmail = 2131362344;
      
      public const int txtFingerPrintInfo = 2131362345;
      
      public const int txtIdentificationNumber = 2131362346;
      
      public const int txtInfo = 2131362347;
      
      public const int txtInputLayoutInsertVerificationCode = 2131362348;
      
      public const int txtInputLayoutPhoneNumber = 2131362349;
      
      public const int txtLabelReference = 2131362350;
      
      public const int txtLink = 2131362351;
      
      public const int txtMerchantValue = 2131362352;
      
      public const int txtMessage = 2131362353;
      
      public const int txtMyAccount = 2131362354;
      
      public const int txtPanText = 2131362355;
      
      public const int txtPanValue = 2131362356;
      
      public const int txtPassword = 2131362357;
      
      public const int txtPhoneNumber = 2131362358;
      
      public const int txtPurchaseText = 2131362359;
      
      public const int txtPurchaseTitle = 2131362360;
      
      public const int txtReenter = 2131362361;
      
      public const int txtReference = 2131362362;
      
      public const int txtReference1 = 2131362363;
      
      public const int txtReference2 = 2131362364;
      
      public const int txtReferenceText = 2131362365;
      
      public const int txtReferenceTitle = 2131362366;
      
      public const int txtReferenceValue = 2131362367;
      
      public const int txtReject = 2131362368;
      
      public const int txtRepeatPassword = 2131362369;
      
      public const int txtSearch = 2131362370;
      
      public const int txtSenderIdentification = 2131362371;
      
      public const int txtSenderName = 2131362372;
      
      public const int txtStatus = 2131362373;
      
      public const int txtSubtotalText = 2131362374;
      
      public const int txtSuperior = 2131362375;
      
      public const int txtSymbol = 2131362376;
      
      public const int txtTaxForm = 2131362377;
      
      public const int txtTerminalText = 2131362378;
      
      public const int txtTerminalTilte = 2131362379;
      
      public const int txtTicketValue = 2131362380;
      
      public const int txtTipText = 2131362381;
      
      public const int txtTipTitle = 2131362382;
      
      public const int txtTitle = 2131362383;
      
      public const int txtTotal = 2131362384;
      
      public const int txtTransactionReference = 2131362385;
      
      public const int txtTransactionSummary = 2131362386;
      
      public const int txtVersion = 2131362387;
      
      public const int txtVersionFooter = 2131362388;
      
      public const int TxtWalletId = 2131361816;
      
      public const int TxtWalletName = 2131361817;
      
      public const int view_PinCode_DigitFourText = 2131362409;
      
      public const int view_PinCode_DigitOneText = 2131362410;
      
      public const int view_PinCode_DigitThreeText = 2131362411;
      
      public const int view_PinCode_DigitTwoText = 2131362412;
      
      public const int viewDeferred = 2131362406;
      
      public const int viewInstant = 2131362407;
      
      public const int viewpager = 2131362413;
      
      public const int viewPagerCard = 2131362408;
      
      public const int voucher_pa_address = 2131362414;
      
      public const int voucher_pa_annulment_text = 2131362415;
      
      public const int voucher_pa_auth_code = 2131362416;
      
      public const int voucher_pa_bank_name = 2131362417;
      
      public const int voucher_pa_base = 2131362418;
      
      public const int voucher_pa_base_dol = 2131362419;
      
      public const int voucher_pa_base_pa = 2131362420;
      
      public const int voucher_pa_base_text = 2131362421;
      
      public const int voucher_pa_brand = 2131362422;
      
      public const int voucher_pa_close_btn = 2131362423;
      
      public const int voucher_pa_commerce = 2131362424;
      
      public const int voucher_pa_commerce_pa = 2131362425;
      
      public const int voucher_pa_company_code = 2131362426;
      
      public const int voucher_pa_company_name = 2131362427;
      
      public const int voucher_pa_copy_text = 2131362428;
      
      public const int voucher_pa_copy_text_0 = 2131362429;
      
      public const int voucher_pa_customer = 2131362430;
      
      public const int voucher_pa_date = 2131362431;
      
      public const int voucher_pa_pan = 2131362432;
      
      public const int voucher_pa_purchase_pa = 2131362433;
      
      public const int voucher_pa_purchase_text = 2131362434;
      
      public const int voucher_pa_reference_customer = 2131362435;
      
      public const int voucher_pa_reference_text = 2131362436;
      
      public const int voucher_pa_slogan = 2131362437;
      
      public const int voucher_pa_subtotal = 2131362438;
      
      public const int voucher_pa_subtotal_text = 2131362439;
      
      public const int voucher_pa_tax = 2131362440;
      
      public const int voucher_pa_tax_text = 2131362441;
      
      public const int voucher_pa_terminal = 2131362442;
      
      public const int voucher_pa_terminal_pa = 2131362443;
      
      public const int voucher_pa_terminal_text = 2131362444;
      
      public const int voucher_pa_tip = 2131362445;
      
      public const int voucher_pa_tip_text = 2131362446;
      
      public const int VOUCHERNI_IV_BACK = 2131361818;
      
      public const int VOUCHERNI_LL_GRAND_TOTAL = 2131361819;
      
      public const int VOUCHERNI_LL_TERMINAL = 2131361820;
      
      public const int VOUCHERNI_LL_TIP = 2131361821;
      
      public const int VOUCHERNI_LL_TITLE = 2131361822;
      
      public const int VOUCHERNI_LL_TOTAL = 2131361823;
      
      public const int VOUCHERNI_TX_ADDRESS = 2131361824;
      
      public const int VOUCHERNI_TX_AUTHORIZATION = 2131361825;
      
      public const int VOUCHERNI_TX_AUTHORIZATION_EMI = 2131361826;
      
      public const int VOUCHERNI_TX_BRAND = 2131361827;
      
      public const int VOUCHERNI_TX_CARD_BRAND = 2131361828;
      
      public const int VOUCHERNI_TX_COMPANYCODE = 2131361829;
      
      public const int VOUCHERNI_TX_COMPANYNAME = 2131361830;
      
      public const int VOUCHERNI_TX_CUR_BIG = 2131361832;
      
      public const int VOUCHERNI_TX_CUR_TIP_BIG = 2131361833;
      
      public const int VOUCHERNI_TX_CURRENCY = 2131361831;
      
      public const int VOUCHERNI_TX_CUSTOMER = 2131361834;
      
      public const int VOUCHERNI_TX_DATE = 2131361835;
      
      public const int VOUCHERNI_TX_DEFERRED = 2131361836;
      
      public const int VOUCHERNI_TX_DEFERREDIN = 2131361837;
      
      public const int VOUCHERNI_TX_HOUR = 2131361838;
      
      public const int VOUCHERNI_TX_MERCHANTREF = 2131361839;
      
      public const int VOUCHERNI_TX_PAN = 2131361840;
      
      public const int VOUCHERNI_TX_PHONE = 2131361841;
      
      public const int VOUCHERNI_TX_PRICE = 2131361842;
      
      public const int VOUCHERNI_TX_REFERENCE = 2131361843;
      
      public const int VOUCHERNI_TX_REFERENCE_CUSTOMER = 2131361844;
      
      public const int VOUCHERNI_TX_TERMINAL = 2131361845;
      
      public const int VOUCHERNI_TX_TIP = 2131361846;
      
      public const int VOUCHERNI_TX_TOTAL_BIG = 2131361847;
      
      public const int VOUCHERNI_TX_VOUCHER_NUMBER = 2131361848;
      
      public const int webView = 2131362447;
      
      public const int webView3DS = 2131362448;
      
      public const int webView3DSPb = 2131362449;
    }
    
    public partial class Layout {
      
      public const int activateCustomerView = 2131558408;
      
      public const int activation_view = 2131558409;
      
      public const int activity3DS = 2131558410;
      
      public const int activity_account = 2131558411;
      
      public const int activity_edit_card = 2131558412;
      
      public const int activity_forgot_password = 2131558413;
      
      public const int activity_my_account = 2131558414;
      
      public const int activity_splash = 2131558415;
      
      public const int activity_voucherhn = 2131558416;
      
      public const int CardsListFragment = 2131558520;
      
      public const int cell_country = 2131558417;
      
      public const int cell_medio_pago = 2131558418;
      
      public const int cell_p2p_send = 2131558419;
      
      public const int changePhoneNumberView = 2131558420;
      
      public const int custom_tab_view = 2131558421;
      
      public const int denied_card_view = 2131558422;
      
      public const int detail_voucher = 2131558423;
      
      public const int detail_voucher_multiple = 2131558468;
      
      public const int DetailGiftView = 2131558400;
      
      public const int fragment_bottom_sheet = 2131558424;
      
      public const int fragment_bottom_squared_selection = 2131558425;
      
      public const int fragment_edit_customer_view = 2131558426;
      
      public const int fragment_register_card = 2131558427;
      
      public const int fragment_search_autopay_p2p = 2131558428;
      
      public const int fragment_send_pay = 2131558429;
      
      public const int fragment_transfer = 2131558430;
      
      public const int InfoAccountFragment = 2131558401;
      
      public const int InfoActivationCard = 2131558402;
      
      public const int item_contact_list = 2131558431;
      
      public const int item_squared_selection = 2131558432;
      
      public const int item_template_dynamic_store_cell = 2131558433;
      
      public const int item_template_dynamic_store_discoverable = 2131558434;
      
      public const int item_transaction = 2131558435;
      
      public const int item_transaction_summary = 2131558480;
      
      public const int layout_register_info_not_visible = 2131558438;
      
      public const int layout_register_info_visible = 2131558439;
      
      public const int layout_row_item = 2131558440;
      
      public const int layout_row_wallet = 2131558441;
      
      public const int layout_send_transfer = 2131558442;
      
      public const int layout_send_transfer_step3_payment_method = 2131558443;
      
      public const int LayoutShareTransfer = 2131558403;
      
      public const int layoutTransferLinkQr = 2131558436;
      
      public const int layoutUpdate = 2131558437;
      
      public const int list_item_card = 2131558444;
      
      public const int main_menu_card = 2131558446;
      
      public const int mainMenu = 2131558445;
      
      public const int max_height_345_item = 2131558447;
      
      public const int payout_view = 2131558448;
      
      public const int QrBarcodesFragment = 2131558404;
      
      public const int RechargeWalletFragment = 2131558405;
      
      public const int referral_view = 2131558449;
      
      public const int ResetPasswordView = 2131558406;
      
      public const int screen_contact_list = 2131558450;
      
      public const int screen_register = 2131558451;
      
      public const int stores_members_list_view = 2131558452;
      
      public const int tab_list = 2131558453;
      
      public const int TermsView = 2131558407;
      
      public const int transactionitem = 2131558454;
      
      public const int transactionlist = 2131558455;
      
      public const int verify_customer_top_bar_screen = 2131558456;
      
      public const int view_change_password = 2131558457;
      
      public const int view_check_activation_card_view = 2131558458;
      
      public const int view_create_bank_account = 2131558459;
      
      public const int view_login = 2131558460;
      
      public const int view_missingcvv = 2131558461;
      
      public const int view_splash = 2131558462;
      
      public const int view_transaction_voucher_ec = 2131558463;
      
      public const int view_voucherni = 2131558464;
      
      public const int voucher_pa_view = 2131558465;
      
      public const int voucher_sa_view = 2131558466;
      
      public const int webViewHtmlLayout = 2131558467;
    }
    
    public partial class Menu {
      
      public const int bottom_navigation_menu_with_people_search = 2131623936;
      
      public const int bottom_navigation_menu_without_people_search = 2131623937;
    }
    
    public partial class Raw {
      
      public const int notification = 2131689472;
    }
    
    public partial class String {
      
      public const int AbortedRequest = 2131755008;
      
      public const int AboutZentaTo = 2131755009;
      
      public const int Accept = 2131755010;
      
      public const int AcceptDeferred = 2131755011;
      
      public const int AcceptTerms = 2131755012;
      
      public const int AccessPhotoLibrary = 2131755013;
      
      public const int AccountData = 2131755014;
      
      public const int AccountNumber = 2131755015;
      
      public const int AccountSetting = 2131755016;
      
      public const int Activate = 2131755017;
      
      public const int ActivateCard = 2131755018;
      
      public const int ActivateCards = 2131755021;
      
      public const int ActivateCardToDefault = 2131755019;
      
      public const int ActivateCardWithCode = 2131755020;
      
      public const int Activated = 2131755023;
      
      public const int ActivateNotifications = 2131755022;
      
      public const int ActivationCardMessage = 2131755024;
      
      public const int ActivationCardPurchase = 2131755025;
      
      public const int ActivationCodeArrival = 2131755026;
      
      public const int ActivationCodeMessage = 2131755027;
      
      public const int ActivationRequest = 2131755028;
      
      public const int Active = 2131755029;
      
      public const int AddCard = 2131755030;
      
      public const int AddNote = 2131755031;
      
      public const int AditionalGiftCardMessage = 2131755032;
      
      public const int Alias = 2131755033;
      
      public const int AliasCard = 2131755034;
      
      public const int AllDataWillLose = 2131755035;
      
      public const int AmmountToPay = 2131755036;
      
      public const int Amount = 2131755037;
      
      public const int AmountCharge = 2131755038;
      
      public const int AmounthBetween = 2131755042;
      
      public const int AmountIncludesTaxes = 2131755039;
      
      public const int AmountToCharge = 2131755040;
      
      public const int AmountToPayout = 2131755041;
      
      public const int Annul = 2131755043;
      
      public const int AnnulmentRequest = 2131755044;
      
      public const int AnnulmentRequestWasPreviouslyAcceptedOrCanceled = 2131755045;
      
      public const int AnnulmentStore = 2131755046;
      
      public const int Answer = 2131755047;
      
      public const int AnswerQuestionReset = 2131755048;
      
      public const int AnswerToLink = 2131755049;
      
      public const int AppIntro1 = 2131755050;
      
      public const int AppIntro2 = 2131755051;
      
      public const int AppIntro3 = 2131755052;
      
      public const int AppIntro4 = 2131755053;
      
      public const int AppIntro5 = 2131755054;
      
      public const int AppNotInstalled = 2131755055;
      
      public const int ApplicationError = 2131755056;
      
      public const int ApplicationTitle = 2131755057;
      
      public const int ApplyTerms = 2131755058;
      
      public const int ApprovePayment = 2131755059;

      public const int AreYouSureDecouplingDevice = 2131755060;
      
      public const int AttachedCard = 2131755061;
      
      public const int Authenticated = 2131755062;
      
      public const int Authentication = 2131755063;
      
      public const int authentication_error = 2131755820;
      
      public const int authHostLookup = 2131755817;
      
      public const int Authorization = 2131755064;
      
      public const int authProcessError = 2131755818;
      
      public const int authTimeout = 2131755819;
      
      public const int AutoPay = 2131755065;
      
      public const int AutorizationNumber = 2131755066;
      
      public const int AwaitingPaymentRequest = 2131755067;
      
      public const int Back = 2131755068;
      
      public const int Balance = 2131755069;
      
      public const int BanckCodeSended = 2131755070;
      
      public const int Bank = 2131755071;
      
      public const int BankAccountRegisterSuccessful = 2131755072;
      
      public const int BankAccounts = 2131755073;
      
      public const int BankNeeds = 2131755074;
      
      public const int BankNotApprove = 2131755075;
      
      public const int Barcode = 2131755076;
      
      public const int BeforeCreateUser = 2131755077;
      
      public const int BillingInformation = 2131755078;
      
      public const int Birthdate = 2131755079;
      
      public const int BlockedCard = 2131755080;
      
      public const int Brand = 2131755081;
      
      public const int btPendingPushpayOk = 2131755821;
      
      public const int CallBank = 2131755082;
      
      public const int CallMe = 2131755083;
      
      public const int Camera = 2131755084;
      
      public const int CameraFailure = 2131755085;
      
      public const int CameraNotAvaliable = 2131755086;
      
      public const int Cancel = 2131755087;
      
      public const int CancelAutoPay = 2131755088;
      
      public const int CancelP2P = 2131755089;
      
      public const int CancelPayment = 2131755090;
      
      public const int CannotAccessFile = 2131755091;
      
      public const int CannotAccessLocation = 2131755092;
      
      public const int CannotAccessLocationActivate = 2131755093;
      
      public const int CannotAccessService = 2131755094;
      
      public const int CannotSaveCustomerPhoto = 2131755095;
      
      public const int CannotSaveFile = 2131755096;
      
      public const int CannotUseFaceIdToAuthenticate = 2131755097;
      
      public const int CannotUseFingerPrintToAuthenticate = 2131755098;
      
      public const int CantAcceptWithThisCard = 2131755099;
      
      public const int Card = 2131755100;
      
      public const int card_expired = 2131755822;
      
      public const int card_status_bal_block_cuote = 2131755823;
      
      public const int CardHolder = 2131755101;
      
      public const int CardNumber = 2131755102;
      
      public const int CardNumberInvalid = 2131755103;
      
      public const int CardRegistration = 2131755104;
      
      public const int Cards = 2131755110;
      
      public const int CardSelection = 2131755105;
      
      public const int CardSuccessfullActivated = 2131755106;
      
      public const int CardSuccessfullAdded = 2131755107;
      
      public const int CardSuccessfullDeleted = 2131755108;
      
      public const int CardSuccessfullEdited = 2131755109;
      
      public const int Categories = 2131755111;
      
      public const int Change = 2131755112;
      
      public const int ChangeInfo = 2131755113;
      
      public const int ChangePhone = 2131755114;
      
      public const int ChangePhoneFor = 2131755115;
      
      public const int ChangeSecurityQuestions = 2131755116;
      
      public const int ChangeStore = 2131755117;
      
      public const int channel_description = 2131755824;
      
      public const int Charge = 2131755118;
      
      public const int ChargeAmount = 2131755119;
      
      public const int ChargeAmountFourDigits = 2131755120;
      
      public const int ChargeWallet = 2131755121;
      
      public const int CheckAccountStatusOrCallBank = 2131755122;
      
      public const int CheckTerms = 2131755123;
      
      public const int ChooseCard = 2131755124;
      
      public const int City = 2131755125;
      
      public const int ClientCopy = 2131755126;
      
      public const int ClientService = 2131755127;
      
      public const int Close = 2131755128;
      
      public const int CloseSession = 2131755129;
      
      public const int CloseSessionToAplyChanges = 2131755130;
      
      public const int CloseSessionV3 = 2131755131;
      
      public const int CodeToEmail = 2131755132;
      
      public const int Commerce = 2131755133;
      
      public const int CompanyUniqueCode = 2131755134;
      
      public const int CompleteCvv = 2131755135;
      
      public const int CompletePayment = 2131755136;
      
      public const int Confirm = 2131755137;
      
      public const int ConfirmAutoPay = 2131755138;
      
      public const int ConfirmCodeAndPhoneNumber = 2131755139;
      
      public const int ConfirmCodeAndPhoneNumberBegin = 2131755140;
      
      public const int ConfirmSending = 2131755141;
      
      public const int Congrats = 2131755142;
      
      public const int Connecting = 2131755143;
      
      public const int connection_error = 2131755825;
      
      public const int contact_support_go_info = 2131755826;
      
      public const int Contacts = 2131755144;
      
      public const int Continue = 2131755145;
      
      public const int copiedClipboard = 2131755827;
      
      public const int CopiedLink = 2131755146;
      
      public const int Copy = 2131755147;
      
      public const int CopyLinkAndSend = 2131755148;
      
      public const int Country = 2131755149;
      
      public const int CountryNotSupported = 2131755150;
      
      public const int CreateBankAccountToContinue = 2131755151;
      
      public const int CreateUser = 2131755152;
      
      public const int CreateUserAccount = 2131755153;
      
      public const int Credit = 2131755154;
      
      public const int Currency = 2131755155;
      
      public const int CurrentAmount = 2131755156;
      
      public const int CurrentPassword = 2131755157;
      
      public const int Customer = 2131755158;
      
      public const int CustomerPswFormat = 2131755159;
      
      public const int Cvv = 2131755160;
      
      public const int CvvHelp = 2131755161;
      
      public const int CvvValidation = 2131755162;
      
      public const int CvvVerification = 2131755163;
      
      public const int Date = 2131755164;
      
      public const int Debit = 2131755165;
      
      public const int Decline = 2131755166;
      
      public const int DeclineAnnul = 2131755167;
      
      public const int DefaultMessage = 2131755168;
      
      public const int Deferred = 2131755169;
      
      public const int DeferredPayment = 2131755170;
      
      public const int DeferredStoreCard = 2131755171;
      
      public const int DeleteCard = 2131755172;
      
      public const int DeleteCardConfirmation = 2131755173;
      
      public const int DeleteCardTest = 2131755174;
      
      public const int DeleteCardTester = 2131755175;
      
      public const int DeleteZentaToCard = 2131755176;
      
      public const int DemoShopper = 2131755177;
      
      public const int Denied = 2131755178;
      
      public const int DeniedCard = 2131755179;
      
      public const int Description = 2131755180;
      
      public const int DetailMultiplePayment = 2131755181;
      
      public const int DetailTransaction = 2131755182;
      
      public const int Details = 2131755183;
      
      public const int DeviceMustDownloadContent = 2131755184;
      
      public const int Discounts = 2131755185;
      
      public const int DoNotDeleteGiftCard = 2131755186;
      
      public const int DocumentId = 2131755187;
      
      public const int DocumentNumber = 2131755188;
      
      public const int DocumentType = 2131755189;
      
      public const int Done = 2131755190;
      
      public const int Download = 2131755191;
      
      public const int DownloadContentForFirstUsage = 2131755192;
      
      public const int DownloadQr = 2131755193;
      
      public const int Edit = 2131755194;
      
      public const int EditCard = 2131755195;
      
      public const int EditPassword = 2131755196;
      
      public const int EditUser = 2131755197;
      
      public const int EditionComplete = 2131755198;
      
      public const int EditionVerify = 2131755199;

      public const int Email = 2131755200;
      
      public const int EnterAmount = 2131755201;
      
      public const int EnterCardActivationCode = 2131755202;
      
      public const int EnterDataSearch = 2131755203;
      
      public const int EnterNewPassword = 2131755204;
      
      public const int EnterNumberAndCvv = 2131755205;
      
      public const int EnterPinForRegister = 2131755206;
      
      public const int EnterReference = 2131755207;
      
      public const int EnterWith = 2131755208;
      
      public const int Error = 2131755209;
      
      public const int ErrorCardExist = 2131755210;
      
      public const int ErrorCode = 2131755211;
      
      public const int ErrorFirebaseToken = 2131755212;
      
      public const int ErrorOcurred = 2131755213;
      
      public const int ExampleAccount = 2131755214;
      
      public const int ExceededAttemps = 2131755215;
      
      public const int ExchangeRate = 2131755216;
      
      public const int ExemptFromTax = 2131755217;
      
      public const int ExpirationDate = 2131755218;
      
      public const int ExpirationDateMustBeGreatherThanActual = 2131755219;
      
      public const int ExpirationDateValidation = 2131755220;
      
      public const int Expired = 2131755221;
      
      public const int FaceIdError = 2131755222;
      
      public const int FaceIdNotRecognized = 2131755223;
      
      public const int FacialRecognition = 2131755224;
      
      public const int FallbackRequested = 2131755225;
      
      public const int FieldNotAdmitSpecialCharacters = 2131755226;
      
      public const int FilterBy = 2131755227;
      
      public const int FilterStores = 2131755228;
      
      public const int Finalize = 2131755229;
      
      public const int FindActivationCode = 2131755230;
      
      public const int FindCustomer = 2131755231;
      
      public const int FingerprintError = 2131755232;
      
      public const int FingerprintNotRecognized = 2131755233;
      
      public const int FourDigitChannels = 2131755244;
      
      public const int Following = 2131755234;
      
      public const int ForActivateCard = 2131755235;
      
      public const int ForgotPassword = 2131755240;
      
      public const int ForgotPasswordEmail = 2131755241;
      
      public const int ForMail = 2131755236;
      
      public const int ForSecurityCompleteCardCvv = 2131755237;
      
      public const int ForSecurityCompleteCardData = 2131755238;
      
      public const int ForSecurityQuestions = 2131755239;

      public const int ForwardCall = 2131755242;
      
      public const int ForwardSMS = 2131755243;

      public const int FrequentQuestions = 2131755245;
      
      public const int FutureInYourHands = 2131755246;
      
      public const int General = 2131755247;
      
      public const int Generate = 2131755248;
      
      public const int GenerateActivationCode = 2131755249;
      
      public const int GenerateNewActivationCode = 2131755250;
      
      public const int GiftCards = 2131755251;
      
      public const int GooglePlayUnavailable = 2131755252;
      
      public const int GooglePlayUnsupported = 2131755253;
      
      public const int GrandTotal = 2131755254;
      
      public const int HaveAnnulmentRequest = 2131755255;
      
      public const int HaveMissingCvvCards = 2131755256;
      
      public const int HaveMissingDataCards = 2131755257;
      
      public const int HaveNotActiveCards = 2131755258;
      
      public const int HaveNotCards = 2131755259;
      
      public const int HaveP2PRequest = 2131755260;
      
      public const int HavePaymentRequest = 2131755261;
      
      public const int HavePromo = 2131755262;
      
      public const int HaveYouZentaTo = 2131755263;
      
      public const int Help = 2131755264;
      
      public const int HidePassword = 2131755265;
      
      public const int Home = 2131755266;
      
      public const int HomeAddress = 2131755267;
      
      public const int IHaveAccount = 2131755268;
      
      public const int IHaveZentaTo = 2131755269;
      
      public const int IdNumber = 2131755270;
      
      public const int ImageCard = 2131755271;
      
      public const int ImpossibleEncryptDataLoginAgain = 2131755272;
      
      public const int IncludeService = 2131755273;
      
      public const int IncompleteRequest = 2131755274;
      
      public const int IncorrectResponseFormat = 2131755275;
      
      public const int InfoBlockedGiftCard = 2131755276;
      
      public const int InfoCheckCode = 2131755277;
      
      public const int InfoSelectBank = 2131755278;
      
      public const int InfoSelectCity = 2131755279;
      
      public const int InfoSelectState = 2131755280;
      
      public const int InfoSendedCode = 2131755281;
      
      public const int Information = 2131755282;
      
      public const int InitAutoPay = 2131755283;
      
      public const int InsertAPhoneNumber = 2131755284;
      
      public const int InsertAPhoneNumberToSendConfirmation = 2131755285;
      
      public const int InsertAnEmail = 2131755286;
      
      public const int InsertCodeHere = 2131755287;
      
      public const int InsertCodeToChange = 2131755288;
      
      public const int InsertCountryCode = 2131755289;
      
      public const int InsertCountryPhone = 2131755290;
      
      public const int InsertMinimunCharacters = 2131755291;
      
      public const int InsertPassword = 2131755292;
      
      public const int InsertZentaToPassword = 2131755293;
      
      public const int InsertZentaToPasswordToPay = 2131755294;
      
      public const int InsertPhoneNumber = 2131755295;
      
      public const int InsertToSendInformation = 2131755296;
      
      public const int Instant = 2131755297;
      
      public const int InsufficientCardFunds = 2131755298;
      
      public const int InsufficientWalletAmount = 2131755299;
      
      public const int Interests = 2131755300;
      
      public const int InvalidCardHolderName = 2131755301;
      
      public const int InvalidEmail = 2131755302;
      
      public const int InvalidFaceIdForSavedUser = 2131755303;
      
      public const int InvalidFingerPrintForSavedUser = 2131755304;
      
      public const int InvalidP2PCardSender = 2131755305;
      
      public const int InvalidPhoneNumber = 2131755306;
      
      public const int InvalidQr = 2131755307;
      
      public const int InvalidQrData = 2131755308;
      
      public const int InvalidStoreCode = 2131755309;
      
      public const int InvalidSyncAppInitAgain = 2131755310;
      
      public const int Invalid_Card = 2131755311;
      
      public const int InviteNow = 2131755312;
      
      public const int ItCanOnlyContainDigits = 2131755313;
      
      public const int JoinAppAndPay = 2131755314;
      
      public const int js_jsConstruction_error = 2131755828;
      
      public const int label_title_view_save_medio_pago = 2131755829;
      
      public const int LastName = 2131755315;
      
      public const int LastPurchases = 2131755316;
      
      public const int LastStores = 2131755317;
      
      public const int LastTransfer = 2131755318;
      
      public const int LblVoucherTaxes = 2131755319;
      
      public const int LessThanEqual = 2131755320;
      
      public const int Limited = 2131755321;
      
      public const int LimitedLocked = 2131755322;
      
      public const int LinkDevice = 2131755323;
      
      public const int LinkedToNewPhone = 2131755326;
      
      public const int LinkNewDevice = 2131755324;
      
      public const int LinkToRecoveryAccount = 2131755325;
      
      public const int Location = 2131755327;
      
      public const int Login = 2131755328;
      
      public const int LoginZentaTo = 2131755329;
      
      public const int Logout = 2131755330;
      
      public const int MaximumLengthField = 2131755331;
      
      public const int menu_primary_account = 2131755830;
      
      public const int menu_primary_identity = 2131755831;
      
      public const int menu_primary_info = 2131755832;
      
      public const int MerchantCode = 2131755332;
      
      public const int MinimumAmountLimit = 2131755333;
      
      public const int MissingBillingData = 2131755334;
      
      public const int MissingCvv = 2131755335;
      
      public const int MissingData = 2131755336;
      
      public const int Month = 2131755337;
      
      public const int MonthOfGrace = 2131755338;
      
      public const int Months = 2131755339;
      
      public const int More = 2131755340;
      
      public const int MoreGiftcards = 2131755341;
      
      public const int Movements = 2131755342;
      
      public const int MultiPaymentDetail = 2131755343;
      
      public const int MustAccept = 2131755344;
      
      public const int MustPayActiveCard = 2131755345;
      
      public const int MustRechargeActiveCard = 2131755346;
      
      public const int MustWriteValidNumber = 2131755347;
      
      public const int my_cards = 2131755833;
      
      public const int MyAccount = 2131755348;
      
      public const int MyBalance = 2131755349;
      
      public const int MyCards = 2131755350;
      
      public const int MyGiftCards = 2131755351;
      
      public const int MyPayments = 2131755352;
      
      public const int MyProfile = 2131755353;
      
      public const int MyQrCode = 2131755354;
      
      public const int MyWallet = 2131755355;
      
      public const int Name = 2131755356;
      
      public const int NameOwner = 2131755357;
      
      public const int NearStores = 2131755358;
      
      public const int NewCard = 2131755359;
      
      public const int NewPassword = 2131755360;
      
      public const int NewUser = 2131755361;
      
      public const int NextStep = 2131755362;
      
      public const int NoAutopayStore = 2131755363;
      
      public const int NoCardsToReceiveP2P = 2131755364;
      
      public const int NoCommonCards = 2131755365;
      
      public const int NoComplyUseCard = 2131755366;
      
      public const int NoCurrencyCard = 2131755367;
      
      public const int NoDefaultZentaToCard = 2131755368;
      
      public const int NoDefaultZentaToTest = 2131755369;
      
      public const int NoDeferredNormalPay = 2131755370;
      
      public const int NoFilter = 2131755371;
      
      public const int NoFoundResultBySearch = 2131755372;
      
      public const int NoFoundResultTryAgain = 2131755373;
      
      public const int NoHaveCardsForP2P = 2131755374;
      
      public const int NoHavePayments = 2131755375;
      
      public const int NoHaveWallets = 2131755376;
      
      public const int NoPendingCard = 2131755377;
      
      public const int NoPromotions = 2131755378;
      
      public const int NoRegionsForTransfer = 2131755379;
      
      public const int NoRegisteredCards = 2131755380;
      
      public const int NoSearchResult = 2131755381;
      
      public const int not_available = 2131755834;
      
      public const int not_supported = 2131755835;
      
      public const int NotAccessContacts = 2131755382;
      
      public const int NotActiveCardForTest = 2131755383;
      
      public const int NotActiveCards = 2131755384;
      
      public const int NotAvailable = 2131755385;
      
      public const int NotDeleteCard = 2131755386;
      
      public const int NotEditCard = 2131755387;
      
      public const int NotNotification = 2131755388;
      
      public const int NotificationMessageExpiredCard = 2131755389;
      
      public const int NotificationMessageMissingCvvCard = 2131755390;
      
      public const int NotificationMessageNoActiveCard = 2131755391;
      
      public const int NotificationMessageNoCards = 2131755392;
      
      public const int NowCreateUser = 2131755393;
      
      public const int NumbersOnly = 2131755394;
      
      public const int Of = 2131755395;
      
      public const int OldPassword = 2131755396;
      
      public const int OnlyDigits = 2131755397;
      
      public const int OpenGPFailMessage = 2131755813;
      
      public const int OptionForgot = 2131755398;
      
      public const int OptionalReference = 2131755399;
      
      public const int Or = 2131755400;
      
      public const int Original = 2131755401;
      
      public const int OtherCharge = 2131755402;
      
      public const int OwnerData = 2131755403;
      
      public const int P2P = 2131755404;
      
      public const int Password = 2131755405;
      
      public const int PasswordChange = 2131755406;
      
      public const int PasswordChangeSuccess = 2131755407;
      
      public const int PasswordForgot = 2131755408;
      
      public const int PasswordNew = 2131755409;
      
      public const int PasswordUse = 2131755410;
      
      public const int PasswordsNotMatch = 2131755411;
      
      public const int Pay = 2131755412;
      
      public const int PayHere = 2131755413;
      
      public const int PayMeWithZentaTo = 2131755414;
      
      public const int plain_amount = 2131755836;
      
      public const int QRGenerated = 2131755814;
      
      public const int saved_image_phonegallery = 2131755837;
      
      public const int ScanBottomText = 2131755815;
      
      public const int ScanTopText = 2131755816;
      
      public const int textAlertSaveImage = 2131755838;
      
      public const int textAppNotFound = 2131755839;
      
      public const int textCancel = 2131755840;
      
      public const int textRequestPurchaseTitle = 2131755841;
      
      public const int textRequestTitle = 2131755842;
      
      public const int textSend = 2131755843;
      
      public const int ZentaToSlogan = 2131755415;
      
      public const int PayPtoP = 2131755416;
      
      public const int PayUsingThisLogo = 2131755417;
      
      public const int PayWithValidCard = 2131755418;
      
      public const int PaymentRequest = 2131755419;
      
      public const int PaymentSent = 2131755420;
      
      public const int PaymentType = 2131755421;
      
      public const int PaymentVoucher = 2131755422;
      
      public const int PaymentsAccepted = 2131755423;
      
      public const int PaymentsFailed = 2131755424;
      
      public const int PaymentsMade = 2131755425;
      
      public const int PaymentsPending = 2131755426;
      
      public const int PaymentsReceived = 2131755427;
      
      public const int Payout = 2131755428;
      
      public const int PayoutFeeCostConfirm = 2131755429;
      
      public const int PayoutSuccessful = 2131755430;
      
      public const int Pending = 2131755431;
      
      public const int PendingActivation = 2131755432;
      
      public const int PendingApproval = 2131755433;
      
      public const int PendingCard = 2131755434;
      
      public const int PendingOperation = 2131755435;
      
      public const int People = 2131755436;
      
      public const int Permission = 2131755437;
      
      public const int PermissionDeniedFor = 2131755438;
      
      public const int PermissionDeniedForIos = 2131755439;
      
      public const int PermissionNeed = 2131755440;
      
      public const int PersonalQuestion = 2131755441;
      
      public const int Persons = 2131755442;
      
      public const int PhoneNotRegistered = 2131755443;
      
      public const int PhoneNumber = 2131755444;
      
      public const int PhoneNumberRequired = 2131755445;
      
      public const int PhoneRegistered = 2131755446;
      
      public const int PhoneRegisteredWeb = 2131755447;
      
      public const int Photo = 2131755448;
      
      public const int PhotoRequired = 2131755449;
      
      public const int PhotoSuccessfullEdited = 2131755450;
      
      public const int PleaseAddCard = 2131755451;
      
      public const int PleaseAddCardToRecharge = 2131755452;
      
      public const int PleaseEditCardPutCvv = 2131755453;
      
      public const int PleaseEnterData = 2131755454;
      
      public const int PreviousStep = 2131755455;
      
      public const int Promo = 2131755456;
      
      public const int PromoCode = 2131755457;
      
      public const int PromoCodeOpt = 2131755458;
      
      public const int Purchase = 2131755459;
      
      public const int Purchases = 2131755460;
      
      public const int PutCodeOnCenterScreen = 2131755461;
      
      public const int PutFaceId = 2131755462;
      
      public const int PutFingerPrint = 2131755463;
      
      public const int PutPhoneToSendConfirmation = 2131755464;
      
      public const int PutYourCurrentPasswordToChange = 2131755465;
      
      public const int PutYourFourDigitsCodeForChangePassword = 2131755466;
      
      public const int PutYourPasswordToAnnul = 2131755467;
      
      public const int PutYourPasswordToPay = 2131755468;
      
      public const int Question = 2131755470;
      
      public const int QRSaved = 2131755469;
      
      public const int Rate = 2131755471;
      
      public const int Ready = 2131755472;
      
      public const int Receive = 2131755473;
      
      public const int ReceiveMoney = 2131755474;
      
      public const int ReceivedAmount = 2131755475;
      
      public const int Receives = 2131755476;
      
      public const int RecentPurchases = 2131755477;
      
      public const int ReceptDetail = 2131755478;
      
      public const int Recharge = 2131755479;
      
      public const int RechargeZentaToCard = 2131755480;
      
      public const int RechargeWallet = 2131755481;
      
      public const int RecoverPassword = 2131755482;
      
      public const int RecoverPasswordInfo = 2131755483;
      
      public const int ReenterCard = 2131755484;
      
      public const int ReenterData = 2131755485;
      
      public const int Refer = 2131755486;
      
      public const int ReferAndWin = 2131755487;
      
      public const int ReferFriend = 2131755488;
      
      public const int Reference = 2131755489;
      
      public const int Register = 2131755490;
      
      public const int RegisterAction = 2131755491;
      
      public const int RegisterMe = 2131755492;
      
      public const int RegisteredCards = 2131755493;
      
      public const int Reload = 2131755494;
      
      public const int RememberMe = 2131755495;
      
      public const int Remove = 2131755496;
      
      public const int RepeatNewPassword = 2131755497;
      
      public const int RepeatPassword = 2131755498;
      
      public const int Report = 2131755499;
      
      public const int Reports = 2131755500;
      
      public const int Request = 2131755501;
      
      public const int RequestPayment = 2131755502;
      
      public const int Required = 2131755503;
      
      public const int RequiredVersion = 2131755844;
      
      public const int ResendEmail = 2131755504;
      
      public const int ResendSms = 2131755505;
      
      public const int ResetPassword = 2131755506;
      
      public const int Retry = 2131755507;
      
      public const int Return = 2131755508;
      
      public const int Sales = 2131755509;
      
      public const int Save = 2131755510;
      
      public const int SaveChanges = 2131755511;
      
      public const int Saved = 2131755512;
      
      public const int SavedDownloadFolderName = 2131755513;
      
      public const int Scan = 2131755514;
      
      public const int ScanAddCard = 2131755515;
      
      public const int ScanCard = 2131755516;
      
      public const int ScanQr = 2131755517;
      
      public const int Search = 2131755518;
      
      public const int SearchCardHolder = 2131755519;
      
      public const int SearchPerson = 2131755520;
      
      public const int SearchPersonOrStore = 2131755521;
      
      public const int SearchStore = 2131755522;
      
      public const int SearchZone = 2131755523;
      
      public const int Searching = 2131755524;
      
      public const int SecurityCode = 2131755525;
      
      public const int SecurityQuestions = 2131755526;
      
      public const int Select = 2131755527;
      
      public const int SelectABank = 2131755528;
      
      public const int SelectACardToComplete = 2131755529;
      
      public const int SelectAnAction = 2131755530;
      
      public const int SelectBankAccount = 2131755531;
      
      public const int SelectCardReceiveP2P = 2131755532;
      
      public const int SelectCountry = 2131755533;
      
      public const int SelectCurrency = 2131755534;
      
      public const int SelectFromGallery = 2131755535;
      
      public const int SelectMultiPromo = 2131755536;
      
      public const int SelectOrScanStore = 2131755537;
      
      public const int SelectPerson = 2131755538;
      
      public const int SelectPersonOrStore = 2131755539;
      
      public const int SelectStore = 2131755540;
      
      public const int SelectStoreToPay = 2131755541;
      
      public const int SelectTheCity = 2131755542;
      
      public const int SelectTheProvince = 2131755543;
      
      public const int SelectTheState = 2131755544;
      
      public const int SelectTypeOfAccount = 2131755545;
      
      public const int SelectWallet = 2131755546;
      
      public const int SelectedCard = 2131755547;
      
      public const int Seller = 2131755548;
      
      public const int Send = 2131755549;
      
      public const int SendCharge = 2131755550;
      
      public const int SendConfirmation = 2131755551;
      
      public const int SendDetail = 2131755552;
      
      public const int SendEmail = 2131755553;
      
      public const int SendIn = 2131755554;
      
      public const int SendInformation = 2131755555;
      
      public const int SendMoney = 2131755556;
      
      public const int SendNow = 2131755557;
      
      public const int SendP2P = 2131755558;
      
      public const int SendSms = 2131755559;
      
      public const int SendingRequest = 2131755560;
      
      public const int SentToFriend = 2131755561;
      
      public const int ServiceError = 2131755562;
      
      public const int Services = 2131755563;
      
      public const int SessionExpired = 2131755564;
      
      public const int SetAsDefault = 2131755565;
      
      public const int SetUp = 2131755566;
      
      public const int Settings = 2131755567;
      
      public const int SettingsFaceId = 2131755568;
      
      public const int SettingsFingerprint = 2131755569;
      
      public const int ShareLink = 2131755570;
      
      public const int ShareLinkTransferText = 2131755571;
      
      public const int SharePaymentLink = 2131755572;
      
      public const int ShareToFriendWin = 2131755573;
      
      public const int SharedScreenDetail = 2131755574;
      
      public const int ShowAndCharge = 2131755575;
      
      public const int ShowPassword = 2131755576;
      
      public const int ShowQrToTransfer = 2131755577;
      
      public const int ShowVoucher = 2131755578;
      
      public const int SignUpSuccessfully = 2131755579;
      
      public const int Skip = 2131755580;
      
      public const int SmsValidationEditUser = 2131755581;
      
      public const int State = 2131755582;
      
      public const int Status = 2131755583;
      
      public const int Store = 2131755584;
      
      public const int StoreAnnulmentRequest = 2131755585;
      
      public const int StoreCantAcceptCard = 2131755586;
      
      public const int StoreCopy = 2131755587;
      
      public const int StoreDoesNotSupportCurrency = 2131755588;
      
      public const int StoreName = 2131755589;
      
      public const int StoreToCustomer = 2131755590;
      
      public const int Stores = 2131755591;
      
      public const int Subtotal = 2131755592;
      
      public const int SuccessCall = 2131755593;
      
      public const int SuccessSendInformation = 2131755594;
      
      public const int SuccessSendSms = 2131755595;
      
      public const int SuccessfulRecharge = 2131755596;
      
      public const int SuccessfulTransfer = 2131755597;
      
      public const int SuccessfullyUpdatedCard = 2131755598;
      
      public const int SureToDeleteCard = 2131755599;
      
      public const int Surnames = 2131755600;
      
      public const int SwipeAndSelectToPay = 2131755601;
      
      public const int Synchronizing = 2131755602;
      
      public const int TakePhoto = 2131755603;
      
      public const int Tax = 2131755604;
      
      public const int Taxable = 2131755605;
      
      public const int Terminal = 2131755606;
      
      public const int TermsAndCondition = 2131755607;
      
      public const int TextCardOnly = 2131755608;
      
      public const int Time = 2131755609;
      
      public const int Tip = 2131755610;
      
      public const int ToActivateCard = 2131755611;
      
      public const int TodayAt = 2131755612;
      
      public const int TooManyAttempsDeleteCardForSecurity = 2131755613;
      
      public const int TooManyAttempts = 2131755614;
      
      public const int Total = 2131755615;
      
      public const int TouchToDeferPayment = 2131755616;
      
      public const int TouchToUse = 2131755617;
      
      public const int TouchToUseFaceId = 2131755618;
      
      public const int TouchToUseFingerPrint = 2131755619;
      
      public const int TransactionAnnulmentApproved = 2131755620;
      
      public const int TransactionAnnulmentCanceled = 2131755621;
      
      public const int TransactionCardApproved = 2131755622;
      
      public const int TransactionCardCanceled = 2131755623;
      
      public const int TransactionId = 2131755624;
      
      public const int TransactionInfo = 2131755625;
      
      public const int TransactionNumber = 2131755626;
      
      public const int TransactionP2PApproved = 2131755627;
      
      public const int TransactionP2PCanceled = 2131755628;
      
      public const int TransactionP2PRequest = 2131755629;
      
      public const int TransactionRequest = 2131755630;
      
      public const int TransactionWithUserApproved = 2131755631;
      
      public const int TransactionWithUserCanceled = 2131755632;
      
      public const int Transactions = 2131755633;
      
      public const int TypeOfAccount = 2131755634;
      
      public const int UnexistentStore = 2131755635;
      
      public const int Unknown = 2131755636;
      
      public const int UnknownError = 2131755637;
      
      public const int UnlinkDeveloper = 2131755638;
      
      public const int UnlinkPhoneMessage = 2131755639;
      
      public const int UnrecognizedFaceId = 2131755640;
      
      public const int UnrecognizedFingerprint = 2131755641;
      
      public const int UnregisteredStores = 2131755642;
      
      public const int UnsuccessfulRecharge = 2131755643;
      
      public const int Update = 2131755644;
      
      public const int UpdateAvailableNoRequired = 2131755645;
      
      public const int UpdateAvailableRequired = 2131755646;
      
      public const int UpdateBankData = 2131755647;
      
      public const int UpdatedData = 2131755648;
      
      public const int UseAsDefault = 2131755649;
      
      public const int UseFingerToPay = 2131755650;
      
      public const int UseIt = 2131755651;
      
      public const int UsedCard = 2131755652;
      
      public const int User = 2131755653;
      
      public const int UserNotRegisteredTransfer = 2131755654;
      
      public const int UserSuccessfullEdited = 2131755655;
      
      public const int VAT = 2131755656;
      
      public const int ValueNoIncludeIva = 2131755657;
      
      public const int VerificatedCard = 2131755658;
      
      public const int VerificationMailReset = 2131755659;
      
      public const int VerifiedCard = 2131755660;
      
      public const int Verify = 2131755661;
      
      public const int VerifyEdition = 2131755662;
      
      public const int VerifyMailToValidateAndSendLink = 2131755663;
      
      public const int VerifyPassword = 2131755664;
      
      public const int VerifyUser = 2131755665;
      
      public const int Version = 2131755666;
      
      public const int VoucherRate0 = 2131755667;
      
      public const int VoucherRatePercent = 2131755668;
      
      public const int VoucherRateZero = 2131755669;
      
      public const int VoucherShortText = 2131755670;
      
      public const int VoucherSubtotal = 2131755671;
      
      public const int VoucherText = 2131755672;
      
      public const int VoucherTotal = 2131755673;
      
      public const int WaitUntilReadCode = 2131755674;
      
      public const int WaitingApproval = 2131755675;
      
      public const int WaitingMessage = 2131755676;
      
      public const int Wallet = 2131755677;
      
      public const int Warning = 2131755678;
      
      public const int WeSendSmsCode = 2131755679;
      
      public const int WebServiceTimeExpired = 2131755680;
      
      public const int Welcome = 2131755681;
      
      public const int WhereCvv = 2131755682;
      
      public const int WillSendActivationCode = 2131755683;
      
      public const int WriteActivationCodeAndAcceptTerms = 2131755684;
      
      public const int WriteOrReadFiles = 2131755685;
      
      public const int Year = 2131755686;
      
      public const int Yes = 2131755687;
      
      public const int YouMustAgreeTheTerms = 2131755688;
      
      public const int Your = 2131755689;
      
      public const int abc_action_bar_home_description = 2131755690;
      
      public const int abc_action_bar_up_description = 2131755691;
      
      public const int abc_action_menu_overflow_description = 2131755692;
      
      public const int abc_action_mode_done = 2131755693;
      
      public const int abc_activity_chooser_view_see_all = 2131755694;
      
      public const int abc_activitychooserview_choose_application = 2131755695;
      
      public const int abc_capital_off = 2131755696;
      
      public const int abc_capital_on = 2131755697;
      
      public const int abc_menu_alt_shortcut_label = 2131755698;
      
      public const int abc_menu_ctrl_shortcut_label = 2131755699;
      
      public const int abc_menu_delete_shortcut_label = 2131755700;
      
      public const int abc_menu_enter_shortcut_label = 2131755701;
      
      public const int abc_menu_function_shortcut_label = 2131755702;
      
      public const int abc_menu_meta_shortcut_label = 2131755703;
      
      public const int abc_menu_shift_shortcut_label = 2131755704;
      
      public const int abc_menu_space_shortcut_label = 2131755705;
      
      public const int abc_menu_sym_shortcut_label = 2131755706;
      
      public const int abc_prepend_shortcut_label = 2131755707;
      
      public const int abc_search_hint = 2131755708;
      
      public const int abc_searchview_description_clear = 2131755709;
      
      public const int abc_searchview_description_query = 2131755710;
      
      public const int abc_searchview_description_search = 2131755711;
      
      public const int abc_searchview_description_submit = 2131755712;
      
      public const int abc_searchview_description_voice = 2131755713;
      
      public const int abc_shareactionprovider_share_with = 2131755714;
      
      public const int abc_shareactionprovider_share_with_application = 2131755715;
      
      public const int abc_toolbar_collapse_description = 2131755716;
      
      public const int accessibility_fingerprint_dialog_help_area = 2131755717;
      
      public const int app_name = 2131755718;
      
      public const int appbar_scrolling_view_behavior = 2131755719;
      
      public const int bottom_sheet_behavior = 2131755720;
      
      public const int character_counter_content_description = 2131755721;
      
      public const int character_counter_pattern = 2131755722;
      
      public const int com_crashlytics_android_build_id = 2131755723;
      
      public const int com_facebook_device_auth_instructions = 2131755724;
      
      public const int com_facebook_image_download_unknown_error = 2131755725;
      
      public const int com_facebook_internet_permission_error_message = 2131755726;
      
      public const int com_facebook_internet_permission_error_title = 2131755727;
      
      public const int com_facebook_like_button_liked = 2131755728;
      
      public const int com_facebook_like_button_not_liked = 2131755729;
      
      public const int com_facebook_loading = 2131755730;
      
      public const int com_facebook_loginview_cancel_action = 2131755731;
      
      public const int com_facebook_loginview_log_in_button = 2131755732;
      
      public const int com_facebook_loginview_log_in_button_continue = 2131755733;
      
      public const int com_facebook_loginview_log_in_button_long = 2131755734;
      
      public const int com_facebook_loginview_log_out_action = 2131755735;
      
      public const int com_facebook_loginview_log_out_button = 2131755736;
      
      public const int com_facebook_loginview_logged_in_as = 2131755737;
      
      public const int com_facebook_loginview_logged_in_using_facebook = 2131755738;
      
      public const int com_facebook_send_button_text = 2131755739;
      
      public const int com_facebook_share_button_text = 2131755740;
      
      public const int com_facebook_smart_device_instructions = 2131755741;
      
      public const int com_facebook_smart_device_instructions_or = 2131755742;
      
      public const int com_facebook_smart_login_confirmation_cancel = 2131755743;
      
      public const int com_facebook_smart_login_confirmation_continue_as = 2131755744;
      
      public const int com_facebook_smart_login_confirmation_title = 2131755745;
      
      public const int com_facebook_tooltip_default = 2131755746;
      
      public const int common_google_play_services_enable_button = 2131755747;
      
      public const int common_google_play_services_enable_text = 2131755748;
      
      public const int common_google_play_services_enable_title = 2131755749;
      
      public const int common_google_play_services_install_button = 2131755750;
      
      public const int common_google_play_services_install_text = 2131755751;
      
      public const int common_google_play_services_install_title = 2131755752;
      
      public const int common_google_play_services_notification_channel_name = 2131755753;
      
      public const int common_google_play_services_notification_ticker = 2131755754;
      
      public const int common_google_play_services_unknown_issue = 2131755755;
      
      public const int common_google_play_services_unsupported_text = 2131755756;
      
      public const int common_google_play_services_update_button = 2131755757;
      
      public const int common_google_play_services_update_text = 2131755758;
      
      public const int common_google_play_services_update_title = 2131755759;
      
      public const int common_google_play_services_updating_text = 2131755760;
      
      public const int common_google_play_services_wear_update_text = 2131755761;
      
      public const int common_open_on_phone = 2131755762;
      
      public const int common_signin_button_text = 2131755763;
      
      public const int common_signin_button_text_long = 2131755764;
      
      public const int confirm_device_credential_password = 2131755765;
      
      public const int copy = 2131755766;
      
      public const int copy_toast_msg = 2131755767;
      
      public const int default_error_msg = 2131755768;
      
      public const int default_notification_channel_id = 2131755769;
      
      public const int default_web_client_id = 2131755770;
      
      public const int expand_button_title = 2131755771;
      
      public const int fab_scroll_shrink_grow_autohide_behavior = 2131755772;
      
      public const int fab_transformation_scrim_behavior = 2131755773;
      
      public const int fab_transformation_sheet_behavior = 2131755774;
      
      public const int facebook_app_id = 2131755775;
      
      public const int fallback_menu_item_copy_link = 2131755776;
      
      public const int fallback_menu_item_open_in_browser = 2131755777;
      
      public const int fallback_menu_item_share_link = 2131755778;
      
      public const int fb_login_protocol_scheme = 2131755779;
      
      public const int fcm_fallback_notification_channel_label = 2131755780;
      
      public const int fingerprint_dialog_touch_sensor = 2131755781;
      
      public const int fingerprint_error_hw_not_available = 2131755782;
      
      public const int fingerprint_error_hw_not_present = 2131755783;
      
      public const int fingerprint_error_lockout = 2131755784;
      
      public const int fingerprint_error_no_fingerprints = 2131755785;
      
      public const int fingerprint_error_user_canceled = 2131755786;
      
      public const int fingerprint_not_recognized = 2131755787;
      
      public const int firebase_database_url = 2131755788;
      
      public const int gcm_defaultSenderId = 2131755789;
      
      public const int generic_error_user_canceled = 2131755790;
      
      public const int google_api_key = 2131755791;
      
      public const int google_app_id = 2131755792;
      
      public const int google_crash_reporting_api_key = 2131755793;
      
      public const int google_storage_bucket = 2131755794;
      
      public const int hide_bottom_view_on_scroll_behavior = 2131755795;
      
      public const int messenger_send_button_text = 2131755796;
      
      public const int mtrl_chip_close_icon_content_description = 2131755797;
      
      public const int not_set = 2131755798;
      
      public const int password_toggle_content_description = 2131755799;
      
      public const int path_password_eye = 2131755800;
      
      public const int path_password_eye_mask_strike_through = 2131755801;
      
      public const int path_password_eye_mask_visible = 2131755802;
      
      public const int path_password_strike_through = 2131755803;
      
      public const int preference_copied = 2131755804;
      
      public const int project_id = 2131755805;
      
      public const int request = 2131755806;
      
      public const int search_menu_title = 2131755807;
      
      public const int status_bar_notification_info_overflow = 2131755808;
      
      public const int summary_collapsed_preference_list = 2131755809;
      
      public const int v7_preference_off = 2131755810;
      
      public const int v7_preference_on = 2131755811;
      
      public const int view_scroll_translation_autohide_behavior = 2131755812;
    }
  }
}
#pragma warning restore 1591
