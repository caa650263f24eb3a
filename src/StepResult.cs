/*
 * Turns one step's raw aspirate and dispense strings into read-only plate, position and error
 * values and works out whether the step succeeded. All values are set by the constructor through
 * SetField and are fixed from then on; the public properties only read them. An aspirate or
 * dispense location must be exactly two parts split by a colon, or the constructor throws. A
 * missing aspirate or dispense is recorded with a reserved code, and the error code constants
 * below give names to the values AspirateError and DispenseError can be compared against.
 */
using System;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// Contains the result of a single step in the results file.
	/// </summary>
	public class StepResult : BaseViewModel
	{
		#region Public methods and properties
		/// <summary>
		/// Each string argument is one field of a results line. A blank aspString ends parsing
		/// early, so the dispense arguments are then ignored. Example: ("3", "P1:A3", "", "P2:B4",
		/// "") gives plates "P1" and "P2", positions "A3" and "B4", empty errors and Succeeded
		/// true.
		/// </summary>
		public StepResult(string step, string aspString, string aspErrString,
			string dispString, string dispErrString)
		{
			// step is trimmed without a null check, so a null step throws NullReferenceException
			// before any other field is set.
			SetField<string>(ref _step, step.Trim(), "StepResults()");

			// Was there an aspirate done?
			if (String.IsNullOrWhiteSpace(aspString))
			{
				// A blank, null or whitespace-only aspirate string counts as no aspirate, and the
				// step fails.
				SetField<bool>(ref _succeeded, false, "StepResults()");
				// The reserved code marks the missing aspirate so that it can be told apart from
				// codes given in aspErrString.
				SetField<string>(ref _aspirateError, NoAspirateError, "StepResults()");
				// Returning here leaves the dispense plate, position and error at their ""
				// initializers, so DispenseError is "" and not NoDispenseError, even if dispString
				// was given.
				return;
			}
			else
			{
				// Splitting on ':' expects "plate:position", for example "P1:A3" gives ["P1",
				// "A3"].
				string[] aspTokens = aspString.Split(new char[] { ':' });
				// Exactly two tokens are required: "P1" gives one token and "P1:A:3" gives three,
				// and both throw ArgumentException with the raw string in the message.
				if (aspTokens.Length != 2) throw new ArgumentException("StepResults() called with invalid asp parameter: " + aspString);

				// Each token is trimmed, so " P1 : A3 " gives "P1" and "A3".
				SetField<string>(ref _aspiratePlate, aspTokens[0].Trim(), "StepResults()");
				SetField<string>(ref _aspiratePosition, aspTokens[1].Trim(), "StepResults()");
				// The error starts empty and success starts true, and only a non-blank
				// aspErrString below reverses both.
				SetField<string>(ref _aspirateError, "", "StepResults()");
				SetField<bool>(ref _succeeded, true, "StepResults()");

				// Check if an error was recorded
				if (!String.IsNullOrWhiteSpace(aspErrString))
				{
					// The error text is stored trimmed but otherwise as given, so it is compared
					// against the string constants as text and not as a number.
					SetField<string>(ref _aspirateError, aspErrString.Trim(), "StepResults()");
					// An aspirate error makes the whole step fail, whatever the dispense values
					// turn out to be.
					SetField<bool>(ref _succeeded, false, "StepResults()");
				}
			}

			// Was there a dispense done?
			if (String.IsNullOrWhiteSpace(dispString))
			{
				// A blank dispense string fails the step even when the aspirate succeeded.
				SetField<bool>(ref _succeeded, false, "StepResults()");
				// The reserved dispense code is set only on this path; a present dispense with no
				// error leaves DispenseError at "".
				SetField<string>(ref _dispenseError, NoDispenseError, "StepResults()");
			}
			else
			{
				// The dispense location uses the same "plate:position" form as the aspirate.
				string[] dispTokens = dispString.Split(new char[] { ':' });
				// Like the aspirate check, any token count other than two throws
				// ArgumentException, after the aspirate fields have already been set on this
				// instance.
				if (dispTokens.Length != 2) throw new ArgumentException("StepResults() called with invalid disp parameter: " + dispString);

				SetField<string>(ref _dispensePlate, dispTokens[0].Trim(), "StepResults()");
				SetField<string>(ref _dispensePosition, dispTokens[1].Trim(), "StepResults()");
				// Assigning _succeeded to itself keeps the aspirate outcome, so an earlier
				// aspirate error still leaves the step failed after a valid dispense.
				SetField<bool>(ref _succeeded, _succeeded, "StepResults()");

				// Check if an error was recorded
				if (!String.IsNullOrWhiteSpace(dispErrString))
				{
					// A non-blank dispense error is stored trimmed, for example " 96 " becomes
					// "96".
					SetField<string>(ref _dispenseError, dispErrString.Trim(), "StepResults()");
					// Either error alone is enough to make Succeeded false.
					SetField<bool>(ref _succeeded, false, "StepResults()");
				}
			}
		}

		#region Error codes

		/// <summary>
		/// The two reserved codes are the only ones the constructor assigns itself; all other error
		/// text comes from the argument strings. Being const, these values are compiled into any
		/// assembly that uses them, so changing one means rebuilding those assemblies too.
		/// </summary>
		public const string NoDispenseError   = "999";
		public const string NoAspirateError   = "998";
		/// <summary>
		/// These named codes match AspirateError or DispenseError only by exact string equality
		/// after trimming, so "043" would not equal "43".
		/// </summary>
		public const string MSL__DILFAILTODESTROY   = "43";
		public const string MSL__DILFAILTOSETMOTORMOV   = "44";
		public const string MSL__DILFAILTOSETPUMPMOVE   = "45";
		public const string MSL__DILFAILTOSETVALVEMOVE   = "46";
		public const string MSL__DILFAILTOSETCURRENT   = "48";
		public const string MSL__DILFAILTOZEROENCODER   = "49";
		public const string MSL__DILFAILTOSENDFORWARD   = "52";
		public const string MSL__DILFAILTOSTART   = "53";
		public const string MSL__DILFAILTOGETERROR   = "54";
		public const string MSL__DILFAILTORESETLLS   = "55";
		public const string MSL__DILFAILTOQUERYLLS   = "56";
		public const string MSL__DILFAILTOQUERYTIP   = "57";
		public const string MSL__DILFAILTOQUERYHOME   = "58";
		public const string MSL__DILFAILTOQUERYMOTORLOC   = "59";
		public const string MSL__DILFAILTOQUERYPUMPLOC   = "60";
		public const string MSL__DILFAILTOGETPUMPDATA   = "61";
		public const string MSL__DILFAILTOGETMOTORDATA   = "62";
		public const string MSL__DILFAILTOMOVE   = "63";
		public const string MSL__DILFAILTOJOGSTRIPPER   = "64";
		public const string MSL__DILJAMCANTREVERSE   = "67";
		public const string MSL__PIPNOPERIPUMP   = "77";
		public const string MSL__PIPBADDSPOPTION   = "78";
		public const string MSL__PIPBADASPOPTION   = "79";
		public const string MSL__PIPFAILTORUNPERI   = "83";
		public const string MSL__PIPFAILTOTURNVALVE   = "86";
		public const string MSL__PIPFAILTOENGAGESTRIPPER   = "87";
		public const string MSL__PIPFAILTOFREESTRIPPER   = "88";
		public const string MSL__PIPFAILTOCALMOTOR   = "89";
		public const string MSL__PIPFAILTOPOSITION   = "90";
		public const string MSL__PIPFAILTOASP   = "91";
		public const string MSL__PIPFAILTOASPPREAIR   = "92";
		public const string MSL__PIPFAILTOASPPOSTAIR   = "93";
		public const string MSL__PIPFAILTOASPPREWET   = "94";
		public const string MSL__PIPFAILTOASPMIX   = "95";
		public const string MSL__PIPFAILTODSP   = "96";
		public const string MSL__PIPFAILTODSPPREWET   = "97";
		public const string MSL__PIPFAILTODSPSPIT   = "98";
		public const string MSL__PIPFAILTODSPMIX   = "99";
		public const string MSL__PIPFAILTOFINDLIQUID   = "100";
		public const string MSL__PIPFAILTOHOMEPUMPS   = "101";
		public const string MSL__PIPFAILTOWASTE   = "102";
		public const string MSL__PIPFAILTOGETTIPS   = "103";
		public const string MSL__PIPFAILTODROPTIPS   = "104";
		public const string MSL__PIPFAILTORESETVOL   = "105";
		public const string MSL__PIPFAILTOGETLIQDET   = "106";
		public const string MSL__PIPFAILTOGETTIPDET   = "107";
		public const string MSL__PIPFAILTOSETDTSTATUS   = "108";
		public const string MSL__PIPFAILTOGETZLOC   = "109";
		public const string MSL__PIPFAILTOGETVOL   = "110";
		public const string MSL__PIPFAILTOGETSYSLIQSTATUS   = "111";
		public const string MSL__PIPLIQUIDERROR   = "120";
		public const string MSL__PIPSYSLIQERROR   = "121";
		public const string MSL__PIPGETTIPERROR   = "122";
		public const string MSL__PIPDROPTIPERROR   = "123";
		public const string MSL__PIPLOSTTIPERROR   = "124";
		public const string MSL__PIPFAILTOMOVETOSAFE   = "125";
		public const string MSL__PIPCLOTERROR   = "129";
		public const string MSL__MOVUNABLETOSENDMESSAGE   = "134";
		public const string MSL__MOVUNABLETORECEIVEMESSAGE   = "135";
		public const string MSL__MOVPERITURNPUMP   = "136";
		public const string MSL__MOVPERITIMEDOUT   = "137";
		public const string MSL__MOVPUMPTIMEDOUT   = "140";
		public const string MSL__MOVPUMPNEXTMOVEPENDING   = "144";
		public const string MSL__MOVMOTORNOTINIT   = "147";
		public const string MSL__MOVMOTORTARGETLARGE   = "148";
		public const string MSL__MOVMOTORTARGETSMALL   = "149";
		public const string MSL__MOVMOTORNEXTMOVEPENDING   = "151";
		public const string MSL__MOVMOTORNOTIDLE   = "152";
		public const string MSL__MOVMOTORTIMEDOUT   = "153";
		public const string MSL__MOVMOTORFAULT   = "154";
		public const string MSL__MOVMOTORPOWERBIT   = "169";
		public const string MSL__MOVMOTORENCODERBIT   = "170";
		public const string MSL__MOVMOTORENDINITMOTORRESET   = "171";
		public const string MSL__MOVMOTORINITMOTORWAITNOTIDLE   = "172";
		public const string MSL__MOVINITTIMEOUT   = "175";
		public const string MSL__MOVUSERABORT   = "176";
		public const string MSL__STEPMOVETOTARGETS   = "188";
		public const string MSL__STEPCANTMOVETOSAFETRAVELHEIGHT   = "189";
		public const string MSL__STEPCANTMOVETONEWVSPAN   = "190";
		public const string MSL__STEPCANTMOVETONEWXY   = "191";
		public const string MSL__STEPMOVEERROR   = "192";
		public const string MSL__STEPMOVEBACKERROR   = "193";
		public const string MSL__STEPMOVEMOTORSERROR   = "194";
		public const string MSL__STEPCANTSETUPVMOVE   = "195";
		public const string MSL__STEPCANTSETUPXMOVE   = "196";
		public const string MSL__STEPCANTSETUPYMOVE   = "197";
		public const string MSL__STEPCANTFINDSAFETRAVELHEIGHT   = "198";
		public const string MSL__EGSCANTOPENCANDRIVER   = "228";
		public const string MSL__EGSCANTINITMOTORS   = "230";
		public const string MSL__EGSDTNONEREACHABLE   = "244";
		public const string MSL__EGSDTNOTENOUGH   = "245";
		public const string MSL__MOVMOTORNOTIDLE2   = "246";
		public const string MSL__RTFILESIZEMISMATCH   = "248";
		public const string MSL__PROCCONTEXTSIZEMISMATCH   = "249";
		public const string MSL__WELLMAPSIZEMISMATCH   = "250";
		public const string MSL__SAMPLELISTSIZEMISMATCH   = "251";
		public const string MSL__FAILTOQUERYVALVELOC   = "252";
		public const string MSL__DILTRACKINGERROR   = "253";
		public const string MSL__DILPUMPERROR   = "254";
		public const string MSL__DILFAILTOINITPUMP   = "255";
		public const string MSL__DILFAILTOMOVEVALVE   = "256";
		public const string MSL__PIPFAILTOGETPUMPERROR   = "258";
		public const string MSL__DILFAILTOHOMESTRIPPER   = "263";
		public const string MSL__DILFAILTOGETCAL   = "264";
		public const string MSL__DILFAILTOSTOP   = "265";
		public const string MSL__DILFAILTOGETSTRIPLOC   = "266";
		public const string MSL__PIPLOSTPOSERROR   = "268";
		public const string MSL__PIPFAILTOGETSTATUS   = "269";
		public const string MSL__BCRMOTORERROR   = "274";
		public const string MSL__CANTCREATEBCRSCANFILE   = "276";
		public const string MSL__LOGUSERABORT = "280";
		public const string MSL__BCRSCANSTARTFAILED = "282";
		public const string MSL__BCRMOTORERRORHOME   = "289";
		public const string MSL__DILFAILTOSETPUMPMODE   = "292";
		public const string MSL__BCRMOTORERRORHOMECASSETTES   = "293";
		public const string MSL__FAILTOSETMOTORMODE   = "301";
		public const string MSL__PIPWASHLIQERROR   = "311";

		// Error codes for FTA subsystem
		public const string MSL__FTANOTINITIALIZED   = "768";
		/// <summary>
		/// Codes from here on are grouped by the prefix in their names, and each group keeps its
		/// own run of values.
		/// </summary>
		public const string MSL__FTAFAILINITIALIZING   = "769";
		public const string MSL__FTARESET   = "770";
		public const string MSL__FTAXCOMMDOWNLOAD   = "771";
		public const string MSL__FTASETINITIALIZED   = "773";
		public const string MSL__FTAQUERYINITIALIZATION   = "774";
		public const string MSL__FTAHOME   = "775";
		public const string MSL__FTAHOMEZMOTOR   = "776";
		public const string MSL__FTAHOMESTRIPPER   = "777";
		public const string MSL__FTAMANUALPOSITIONTIP   = "778";
		public const string MSL__FTAMOVERELATIVE   = "779";
		public const string MSL__FTAMOVEABSOLUTE   = "780";
		public const string MSL__FTAGETCURRPOSITION   = "781";
		public const string MSL__FTAMOVEPUMPS   = "782";
		public const string MSL__FTARESTOREMOTORSETTING   = "783";
		public const string MSL__FTAANYTIPSON   = "784";
		public const string MSL__FTASETVYVANDA   = "785";
		public const string MSL__FTASETLLSTHRESHOLD   = "786";
		public const string MSL__FTAHOMESUBSYSTEM   = "787";
		public const string MSL__FTAGETSUBSYSPOSITION   = "790";
		public const string MSL__FTAPARKSUBSYSTEM   = "791";
		public const string MSL__FTANOTASSIGNED   = "792";
		// Error codes for BCR subsystem
		public const string MSL__BCRNOTINITIALIZED   = "1024";
		/// <summary>
		/// The BCR group continues here; names with other prefixes follow after it in the same
		/// region.
		/// </summary>
		public const string MSL__BCRCANCELINITIALIZING   = "1025";
		public const string MSL__BCRFAILINITIALIZING   = "1026";
		public const string MSL__BCRSETLASER   = "1027";
		public const string MSL__BCRRESET   = "1029";
		public const string MSL__BCRHOME   = "1030";
		public const string MSL__BCRGETPOSITIONY   = "1031";
		public const string MSL__BCRGETTUBEPOSITION   = "1032";
		public const string MSL__BCRGOTO   = "1033";
		public const string MSL__BCRHOMECASSETTES   = "1034";
		public const string MSL__BCRMOTORSETTING   = "1035";
		public const string MSL__BCRYMOTORMOVE   = "1036";
		public const string MSL__BCRSCANLANE   = "1037";
		public const string MSL__BCRLOADLANE   = "1038";
		public const string MSL__BCRPARKSUBSYSTEM   = "1039";
		public const string MSL__BCRHOMESUBSYSTEM   = "1040";
		public const string MSL__BCRPREPAREMOVEARM   = "1041";
		public const string MSL__BCRGETSUBSYSTEMPOSITION   = "1042";
		public const string MSL__BCRMOVESUBSYSTEM   = "1043";
		/// <summary>
		/// GRIP codes use their own run of values, distinct from every code above.
		/// </summary>
		public const string MSL__GRIPNOTINITIALIZED   = "1280";
		public const string MSL__GRIPCONNECTFAILED   = "1281";
		public const string MSL__GRIPNOTASSIGNED   = "1282";
		public const string MSL__GRIPCLEARFAULTFAILED   = "1283";
		public const string MSL__GRIPQUERYFAULTFAILED   = "1284";
		public const string MSL__GRIPSETIDLECURRENTFAILED   = "1285";
		public const string MSL__GRIPSETACTIVECURRENTFAILED   = "1286";
		public const string MSL__GRIPSETMOTORPOWERFAILED   = "1287";
		public const string MSL__GRIPSETVELOCITYFAILED   = "1288";
		public const string MSL__GRIPSETACCELERATIONFAILED = "1289";
		public const string MSL__GRIPGETMOTORPOWERSTATUSFAILED = "1291";
		public const string MSL__GRIPMOVEFAILED   =   "1293";
		public const string MSL__GRIPSETMOTORPROFILEFAILED       = "1296";
		public const string MSL__GRIPCANTMOVETOSAFETRAVELHEIGHT  = "1297";
		public const string MSL__GRIPNOSPEEDPROFILE              = "1298";
		public const string MSL__GRIPNOSECONDARYBARCODE          = "1299";
		public const string MSL__GRIPNOBARCODEREADPOSITION       = "1300";
		public const string MSL__GRIPRACKCREATEFAILED            = "1301";
		public const string MSL__GRIPPOSITIONUNDEFINED           = "1302";
		public const string MSL__GRIPSECONDARYBARCODEREADERROR   = "1303";
		public const string MSL__GRIPCONVERTTOCOORDINATESFAILED  = "1304";
		public const string MSL__GRIPPOSITIONOFFSETUNDEFINED     = "1305";
		public const string MSL__GRIPNOTENABLED		             = "1306";
		public const string MSL__GRIPLABWARENOTFOUND	         = "1307";
		public const string MSL__GRIPGETOPTIONSFAILED            = "1308";
		public const string MSL__GRIPGETARMPOSITIONSFAILED       = "1309";
		public const string MSL__GRIPEXECUTEMOVEMENTPATHFAILED   = "1310";
		public const string MSL__GRIPAUTOMATION_INVALID_REQUEST  = "1312";
		/// <summary>
		/// MCA codes follow, again with values that none of the other constants here repeat.
		/// </summary>
		public const string MSL__MCANOTINITIALIZED     = "1536";
		public const string MSL__MCACANTMOVETOSAFETRAVELHEIGHT = "1537";
		public const string MSL__MCAASPIRATEFAILED     = "1538";
		public const string MSL__MCACONNECTFAILED      = "1539";
		public const string MSL__MCACLEARFAULTFAILED   =   "1540";
		public const string MSL__MCADISPENSEFAILED     =   "1541";
		public const string MSL__MCAFAILEDTOHOMEARM    =   "1542";
		public const string MSL__MCAFAILEDTOHOMEDISPENSER		=	"1543";
		public const string MSL__MCAFAILEDTOHOMEGRIPPER		=	"1544";
		public const string MSL__MCAFAILEDTOHOMEMOTOR  = "1545";
		public const string MSL__MCAFAILEDTOLOADTIPS   = "1546";
		public const string MSL__MCAFAILEDTOUNLOADTIPS   =   "1547";
		public const string MSL__MCAFAILEDTOGETMOTORPARAMETERS   =    "1548";
		public const string MSL__MCAFAILEDTOSETMOTORPARAMETERS   =    "1549";
		public const string MSL__MCAERRORSETTINGMOTORPOWER   =    "1550";
		public const string MSL__MCAERRORMOVINGGRIPPERMOTOR   =    "1552";
		public const string MSL__MCAERRORMOVINGMOTOR   =    "1553";
		public const string MSL__MCAERRORSETTINGNAMEDPOSITION   =    "1554";
		public const string MSL__MCAERRORGETTINGNAMEDPOSITION   =    "1555";
		public const string MSL__MCAERRORPERFORMINGTIPTOUCH   =    "1556";
		public const string MSL__MCANOTENABLED	             = "1557";
		public const string MSL__MCAGETARMPOSITIONSFAILED    = "1558";
		public const string MSL__MCANOTASSIGNED              = "1559";
		public const string MSL__MCAERRORMOVINGTONAMEDPOSITION   =    "1560";
		public const string MSL__MCALIQUIDTRACKING              = "1561";
		public const string MSL__MCAGETMOTORPOSITIONSFAILED    = "1562";
		public const string MSL__MCAEMPTYHEADFAILED              = "1563";
		public const string MSL__MCATIPWASHFAILED              = "1564";
		public const string MSL__MCAMIX              = "1565";
		public const string MSL__MCAPICKUPPLATEFAILED              = "1566";
		public const string MSL__MCAPLACEPLATEFAILED              = "1567";
		public const string MSL__MCAFAILEDTOLOADHEAD              = "1568";


		/// <summary>
		/// These two codes stand on their own, outside the grouped runs above.
		/// </summary>
		public const string MSL__INTEGRATIONERROR      = "1792";
		/// <summary>
		/// Not every code here is numeric; the IL17 code further down shows that errors are
		/// compared as text and not parsed.
		/// </summary>
		public const string MSL__CHEMAGIC360ERROR      = "5000";

		// Use these to detect QC liquid level issues
		public const string MSL__INSUFFICIENTLIQUIDINSPC   = "IL17";

		#endregion

		/// <summary>
		/// Every property here only has a getter over a readonly field, so a StepResult cannot
		/// change after it is built.
		/// </summary>
		public string Step { get { return _step; } }
		public string AspiratePlate { get { return _aspiratePlate; } }
		public string AspiratePosition { get { return _aspiratePosition; } }
		/// <summary>
		/// Empty when the aspirate succeeded, NoAspirateError when it was missing, otherwise the
		/// trimmed aspErrString.
		/// </summary>
		public string AspirateError { get { return _aspirateError; } }
		public string DispensePlate { get { return _dispensePlate; } }
		public string DispensePosition { get { return _dispensePosition; } }
		/// <summary>
		/// Empty when the dispense succeeded or was never parsed, NoDispenseError when dispString
		/// was blank, otherwise the trimmed dispErrString.
		/// </summary>
		public string DispenseError { get { return _dispenseError; } }
		/// <summary>
		/// True only when both locations were present and valid and neither error string had any
		/// non-blank text.
		/// </summary>
		public bool Succeeded { get { return _succeeded; } }
		#endregion

		#region Private methods and properties
		/// <summary>
		/// The "" initializers give the values that stay in place for fields the constructor never
		/// reaches, such as the dispense fields after an early return.
		/// </summary>
		private readonly string _step = "";
		private readonly string _aspiratePlate = "";
		private readonly string _aspiratePosition = "";
		private readonly string _aspirateError = "";
		private readonly string _dispensePlate = "";
		private readonly string _dispensePosition = "";
		private readonly string _dispenseError = "";
		/// <summary>
		/// With no initializer this starts false, and only a present aspirate can set it true.
		/// </summary>
		private readonly bool _succeeded;
		#endregion

		#region BaseViewModel Members

		/// <summary>
		/// StepResult holds its data itself and has no separate model object, so it returns null.
		/// </summary>
		protected override object GetModel()
		{
			return null;
		}

		#endregion
	}
}
