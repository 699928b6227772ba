using System;

using Android.Runtime;

namespace Dravora.Console.Api
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']"
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraErrorCodes")]
	public abstract class DravoraErrorCodes {
		
		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='CONSOLE_ALREADY_REGISTERED']"
		[Register ("CONSOLE_ALREADY_REGISTERED")]
		public const int ConsoleAlreadyRegistered = (int) 2008;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='CREDIT_CARD_EXPIRED']"
		[Register ("CREDIT_CARD_EXPIRED")]
		public const int CreditCardExpired = (int) 2021;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='CREDIT_CARD_MISSING_OR_EXPIRED']"
		[Register ("CREDIT_CARD_MISSING_OR_EXPIRED")]
		public const int CreditCardMissingOrExpired = (int) 2027;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='CREDIT_CARD_NEEDS_ZIP']"
		[Register ("CREDIT_CARD_NEEDS_ZIP")]
		public const int CreditCardNeedsZip = (int) 2025;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='CREDIT_CARD_NOT_FOUND']"
		[Register ("CREDIT_CARD_NOT_FOUND")]
		public const int CreditCardNotFound = (int) 2019;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='CREDIT_CARD_SUBMISSION_FAILED']"
		[Register ("CREDIT_CARD_SUBMISSION_FAILED")]
		public const int CreditCardSubmissionFailed = (int) 2013;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='DUPLICATE_PURCHASE']"
		[Register ("DUPLICATE_PURCHASE")]
		public const int DuplicatePurchase = (int) 2015;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='EMAIL_NOT_CONFIRMED']"
		[Register ("EMAIL_NOT_CONFIRMED")]
		public const int EmailNotConfirmed = (int) 2010;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='ERROR_PARSING_RESPONSE_FROM_SERVER']"
		[Register ("ERROR_PARSING_RESPONSE_FROM_SERVER")]
		public const int ErrorParsingResponseFromServer = (int) 3002;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='ERROR_REMOTE_EXCEPTION']"
		[Register ("ERROR_REMOTE_EXCEPTION")]
		public const int ErrorRemoteException = (int) 3003;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='FIELD_VALIDATIONS_FAILED']"
		[Register ("FIELD_VALIDATIONS_FAILED")]
		public const int FieldValidationsFailed = (int) 2006;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INSUFFICIENT_CREDIT']"
		[Register ("INSUFFICIENT_CREDIT")]
		public const int InsufficientCredit = (int) 2011;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_APP_UUID']"
		[Register ("INVALID_APP_UUID")]
		public const int InvalidAppUuid = (int) 2005;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_AUTHENTICATION_DATA']"
		[Register ("INVALID_AUTHENTICATION_DATA")]
		public const int InvalidAuthenticationData = (int) 2001;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_CATEGORY']"
		[Register ("INVALID_CATEGORY")]
		public const int InvalidCategory = (int) 2012;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_CONSOLE_ID']"
		[Register ("INVALID_CONSOLE_ID")]
		public const int InvalidConsoleId = (int) 2007;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_DEVELOPER_UUID']"
		[Register ("INVALID_DEVELOPER_UUID")]
		public const int InvalidDeveloperUuid = (int) 2002;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_PRODUCT_ID']"
		[Register ("INVALID_PRODUCT_ID")]
		public const int InvalidProductId = (int) 2003;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='INVALID_TOKEN']"
		[Register ("INVALID_TOKEN")]
		public const int InvalidToken = (int) 1000;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='NOT_DEVELOPER']"
		[Register ("NOT_DEVELOPER")]
		public const int NotDeveloper = (int) 2009;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='NO_AUTHENTICATION_DATA']"
		[Register ("NO_AUTHENTICATION_DATA")]
		public const int NoAuthenticationData = (int) 2000;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='NO_CACHED_USERDATA']"
		[Register ("NO_CACHED_USERDATA")]
		public const int NoCachedUserdata = (int) 2501;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='NO_CREDIT_CARD']"
		[Register ("NO_CREDIT_CARD")]
		public const int NoCreditCard = (int) 2020;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='NO_PAYMENT_METHOD']"
		[Register ("NO_PAYMENT_METHOD")]
		public const int NoPaymentMethod = (int) 2014;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='PAYMENT_DECLINED']"
		[Register ("PAYMENT_DECLINED")]
		public const int PaymentDeclined = (int) 2004;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='REQUIRED_PARAMETER_NOT_PROVIDED']"
		[Register ("REQUIRED_PARAMETER_NOT_PROVIDED")]
		public const int RequiredParameterNotProvided = (int) 1001;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='SERVER_OFFLINE']"
		[Register ("SERVER_OFFLINE")]
		public const int ServerOffline = (int) 3005;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='THROW_DURING_ON_SUCCESS']"
		[Register ("THROW_DURING_ON_SUCCESS")]
		public const int ThrowDuringOnSuccess = (int) 3004;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='VOUCHER_NOT_FOUND']"
		[Register ("VOUCHER_NOT_FOUND")]
		public const int VoucherNotFound = (int) 2028;
		

		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/interface[@name='DravoraErrorCodes']/field[@name='WALLET_SWITCH']"
		[Register ("WALLET_SWITCH")]
		public const int WalletSwitch = (int) 2030;

		/// <summary>
		/// The internal constructor keeps callers outside this assembly from subclassing or
		/// instantiating the holder; only the constants are meant to be used. Values are grouped by
		/// range: 1000s for request problems, 2000s for account and payment results, 2501 for
		/// missing cached user data, 3000s for transport and callback failures.
		/// </summary>
		internal DravoraErrorCodes ()
		{
		}
	}

	/// <summary>
	/// Kept only so existing code that names the older type still compiles; it inherits every
	/// constant, so DravoraErrorCodesConsts.InvalidToken and DravoraErrorCodes.InvalidToken are
	/// the same value, 1000.
	/// </summary>
	[Obsolete ("Use the 'DravoraErrorCodes' type. This type will be removed in Mono for Android 5.0."), ]
	public abstract class DravoraErrorCodesConsts : global::Dravora.Console.Api.DravoraErrorCodes {
		/// <summary>
		/// The private constructor means this type can never be instantiated or further derived; it
		/// exists only as a name for the inherited constants.
		/// </summary>
		private DravoraErrorCodesConsts ()
		{
		}

	}
}
