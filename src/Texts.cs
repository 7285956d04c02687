/*
 * Static string fields supply the game's fixed interface wording, and nothing here picks a
 * language, so each field is read whole and split by other code. Each value holds one '|', so
 * neither half may contain that character. The fields are public static and not readonly, so any
 * code can reassign one at runtime.
 */
namespace Lang
{
	// Every text as an "English|Türkçe" pair; LocalizedString.getText picks the half for the current language.
	public class Texts
	{
		public static string ok = "OK|Tamam";
		public static string yes = "Yes|Evet";
		public static string no = "No|Hayır";
		public static string close = "Close|Kapat";
		public static string later = "Later|Sonra";
		public static string pleaseWait = "Please wait|Lütfen bekleyin";
		public static string coins = "coins|altın";
		/// <summary>
		/// Only the English half carries the {s} mark; the Turkish half has none.
		/// </summary>
		public static string day = "Day{s}|Gün";
		public static string freeCoins = "Free coins|Bedava altın";
		public static string freeItem = "Free|Bedava";
		public static string friendsMultiple = "friends|arkadaş";
		public static string watchVideo = "Watch video|Video izle";
		public static string xpPoints = "XP points|XP puanı";
		public static string ratingWon = "rating points won|puan kazandın";
		public static string ratingLost = "rating points lost|puan kaybettin";
		public static string youWin = "You win!|Kazandın!";
		public static string youLost = "You lost|Kaybettin";
		public static string buyCoins = "Buy coins|Altın satın al";
		public static string youDontHaveCoins = "You don't have enough coins.|Yeterli altının yok.";
		public static string noServerConnection = "Cannot connect to the server. Please check your internet connection.|Sunucuya bağlanılamıyor. Lütfen internet bağlantını kontrol et.";
		public static string quitRequest = "Do you want to quit the game?|Oyundan çıkmak istiyor musun?";
		public static string store = "Store|Mağaza";
		public static string vip = "VIP|VIP";
		public static string profile = "Profile|Profil";
		/// <summary>
		/// Unlike every other pair, each half names the other language: the English side reads
		/// Türkçe and the Turkish side reads English.
		/// </summary>
		public static string language = "Türkçe|English";
		public static string facebookLogin = "Connect with Facebook|Facebook ile bağlan";
	}
}
