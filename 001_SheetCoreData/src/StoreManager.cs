/*
 * Saves and loads the list of substations as JSON, either as a plain file or as a db.json entry
 * inside a zip archive. All four public methods go through Serialize and Deserialize, which share
 * one set of options. Under those options, Cyrillic and basic Latin text is written unescaped, and
 * object references are preserved, so an object reached twice is written once and then linked by
 * id. Lists of measured elements go through a converter that is given name-to-type pairs for
 * ShuntCapacitor, SelfTransformer and Connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace Sheet.Core.Data
{

	public class StoreManager
	{
		private const string dbName = "db.json";

		private readonly JsonSerializerOptions jsonOptions;

		public StoreManager()
		{
			var elementsConverter = new HeterogenousListConverter<MeasurmentElement, List<MeasurmentElement>>(
				("ShuntCapacitor", typeof(ShuntCapacitor)),
				("SelfTransformer", typeof(SelfTransformer)),
				("Connection", typeof(Connection)));
			jsonOptions = new JsonSerializerOptions
			{
				Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic),
				ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve,
				WriteIndented = true
			};
			jsonOptions.Converters.Add(elementsConverter);
		}
		public void Save(IEnumerable<Substation> substations, string path)
		{
			// A null list or an empty path throws NullReferenceException before any file is
			// touched.
			if (substations == null || string.IsNullOrEmpty(path))
			{
				throw new NullReferenceException();
			}
			// FileMode.Create truncates an existing file before writing.
			using (var stream = new FileStream(path, FileMode.Create))
			{
				Serialize(substations, stream);
			}
		}
		public List<Substation> Load(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new NullReferenceException();
			}
			using (var stream = new FileStream(path, FileMode.Open))
			{
				return Deserialize(stream);
			}
		}

		public void SaveZip(IEnumerable<Substation> substations, string path)
		{
			if (substations == null || string.IsNullOrEmpty(path))
			{
				throw new NullReferenceException();
			}


			// OpenOrCreate with Update mode keeps the other entries of an existing archive. The
			// old db.json is deleted first because CreateEntry would otherwise add a second entry
			// with the same name.
			using (var fileStream = new FileStream(path, FileMode.OpenOrCreate))
			{
				using (var zipFile = new ZipArchive(fileStream, ZipArchiveMode.Update))
				{
					var entry = zipFile.GetEntry(dbName);

					if (entry != null)
						entry.Delete();

					entry = zipFile.CreateEntry(dbName);
					using (var streamWriter = new StreamWriter(entry.Open()))
					{
						Serialize(substations, streamWriter.BaseStream);
					}
					entry.LastWriteTime = DateTimeOffset.UtcNow.LocalDateTime;
                }
			}
		}
		public List<Substation> LoadZip(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new NullReferenceException();
			}
			//оборачиваются в using, чтоб уменьшить занятое время ресурса,
			//теперь не надо вызывать dispose
			using (ZipArchive zipFile = ZipFile.OpenRead(path))
			{
				var entry = zipFile.GetEntry(dbName);
				// An archive without db.json loads as an empty list instead of failing.
				if (entry == null)
				{
					return new List<Substation>();
				}
				using (var streamReader = new StreamReader(entry.Open()))
				{
					return Deserialize(streamReader.BaseStream);
				}
			}
		}

		private void Serialize(IEnumerable<Substation> substations, Stream stream)
		{
			JsonSerializer.Serialize(stream, substations, jsonOptions);
		}
		private List<Substation> Deserialize(Stream stream)
		{
			return JsonSerializer.Deserialize<List<Substation>>(stream, jsonOptions);
		}
	}
}
