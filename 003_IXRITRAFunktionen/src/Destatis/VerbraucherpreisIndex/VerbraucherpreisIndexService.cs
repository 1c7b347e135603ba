/*
 * Keeps a local copy of the consumer price index file in Datenpfad and refreshes it from an online
 * source. A version endpoint lists data sets as JSON items, and the entry named
 * Verbraucherpreisindex, compared case-insensitively, supplies both its version date and the URL
 * of an XML License document. GetAktuellsteDatei compares that online date with the date in the
 * local file's first license attribute. It downloads and rewrites the local file only when the
 * online date is newer or no local file exists, then parses the Base64 CSV in the second
 * attribute. Each version lookup downloads the endpoint again.
 */
using Newtonsoft.Json.Linq;

using System.Net;
using System.Xml.Serialization;

namespace IXRITRA.Funktionen.Destatis.VerbraucherpreisIndex
{
	public class VerbraucherpreisIndexService
	{
		WebClient c;
		public VerbraucherpreisIndexService(string Datenpfad)
		{
			this.c = new WebClient();
			this.Datenpfad = Datenpfad;
		}

		private string Datenpfad;

		const string URIVersionsStand = "https://daten.example/api/v1/geowert/versionsstand";


		private const string Dateiname = "Verbraucherpreisindex.csv";

        private string LokaleDatei() {
            return System.IO.Path.Combine(Datenpfad, Dateiname);
        }

        public DateTime GetOnlineVersionsstand() {
			JObject data = JObject.Parse(c.DownloadString(URIVersionsStand));
			JToken jToken = data["items"];
			foreach(var item in jToken) {
				if(item["bezeichnung"].ToString().ToLower() == "Verbraucherpreisindex".ToLower()) {
					DateTime str = DateTime.Parse(item["stand"].ToString());
					return str.Date;
				}
			}
			// With no matching entry this returns DateTime.MinValue, which is never greater than a
			// parsed local date, so the local file is kept.
			return new DateTime();
		}

		private string GetDownloadUrl() {
			JObject data = JObject.Parse(c.DownloadString(URIVersionsStand));
			JToken jToken = data["items"];
			foreach(var item in jToken) {
				if(item["bezeichnung"].ToString().ToLower() == "Verbraucherpreisindex".ToLower()) {
					return item["updateUri"].ToString();
				}
			}
			return string.Empty;
		}

		public License GetOnlineDatei() {
			string str = GetDownloadUrl();
			byte[] numArray = c.DownloadData(str);
			License license = null;
			using(MemoryStream memoryStream = new MemoryStream(numArray)) {
				license = (License)serializer.Deserialize(memoryStream);
			}
			return license;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(License));

		private License GetLokaleDatendatei() {
			string str = LokaleDatei();
			License license = null;
			using(MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(LokaleDatei()))) {
				license = (License)serializer.Deserialize(memoryStream);
			}
			return license;
		}

		public VerbraucherpreisIndex GetLokaleDatei() {
			// Returns null when no local file exists yet, without contacting the server.
			if(!File.Exists(LokaleDatei()))
				return null;
			else {
				License l = GetLokaleDatendatei();
				return VerbraucherpreisIndex.Laden(Convert.FromBase64String(l.LicenseAttributes[1].Value));
			}
		}

		public async Task<VerbraucherpreisIndex> GetAktuellsteDateiAsync() {
			// Moves the blocking WebClient and file calls onto a thread-pool thread.
			return await Task.Run(() => GetAktuellsteDatei());
		}

		public VerbraucherpreisIndex GetAktuellsteDatei() {
			License license;
			if(File.Exists(LokaleDatei())) {
				License lokaleDatendatei = GetLokaleDatendatei();
				var VersionsStandLokal = DateTime.Parse(lokaleDatendatei.LicenseAttributes[0].Value).Date;
				var VersionsStandRemote = GetOnlineVersionsstand();
				// Both dates were cut to .Date, so versions are compared by day only.
				if(VersionsStandRemote > VersionsStandLokal) {
					license = GetOnlineDatei();
					using(MemoryStream memoryStream = new MemoryStream()) {
						this.serializer.Serialize(memoryStream, license);
						// The downloaded license is re-serialized and overwrites the local file
						// before its CSV is parsed.
						File.WriteAllBytes(LokaleDatei(), memoryStream.ToArray());
					}
				}
				else
					license = lokaleDatendatei;
			}
			else {
				license = GetOnlineDatei();
				using(MemoryStream memoryStream = new MemoryStream()) {
					this.serializer.Serialize(memoryStream, license);
					File.WriteAllBytes(LokaleDatei(), memoryStream.ToArray());
				}
			}
			return VerbraucherpreisIndex.Laden(Convert.FromBase64String(license.LicenseAttributes[1].Value));
		}
	}
}
