using System;
using System.Collections;
using System.Globalization;
using System.Text;
using RALRARIX.ISKNLib.Settings;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Dokument VFK načtený celý do paměti: prvky za hlavičkou (bloky s jejich řádky, relace).
	/// Čte se přes VfkReader a LoadChildren prvků, poprvé když jsou prvky potřeba.
	/// </summary>
	public class VfkDocument
	{
		private string _fileName;
		private Encoding _encoding;
		private NumberFormatInfo _numberFormat;
		private VfkElement[] _elements;

		/// <summary>
		/// Inicializuje dokument nad souborem; nic zatím nečte.
		/// </summary>
		/// <param name="fileName">Soubor VFK.</param>
		/// <param name="encoding">Kódování souboru, nebo null: pak se určí z hlavičky (CODEPAGE).</param>
		/// <param name="numberFormat">Formát čísel, nebo null pro formát VFK (desetinná tečka).</param>
		public VfkDocument(string fileName, Encoding encoding, NumberFormatInfo numberFormat)
		{
			_fileName = fileName;
			_encoding = encoding;
			_numberFormat = numberFormat;
		}

		/// <summary>
		/// Nastavení exportu; FormatZeroStringtoNull určuje, zda se prázdný text čte jako null.
		/// </summary>
		public VfkExportSettings ExportSettings { get; set; }

		/// <summary>
		/// Prvky dokumentu za hlavičkou v pořadí souboru; bloky mají načtené své řádky (Children).
		/// </summary>
		public VfkElement[] Elements
		{
			get
			{
				Load();
				return _elements;
			}
		}

		/// <summary>
		/// Určí kódování dokumentu z jeho hlavičky (CODEPAGE); bez té věty zůstane kódování beze změny.
		/// </summary>
		public void DetectEncoding()
		{
			using (VfkReader reader = CreateReader(null))
			{
				VfkHeader header = new VfkHeader(reader);
				header.LoadChildren(reader);
				Encoding encoding = header.DocumentEncoding;
				if (encoding != null)
				{
					_encoding = encoding;
				}
			}
		}

		/// <summary>
		/// Najde první prvek s daným popisem a typem (přesně tento typ, ne odvozený).
		/// </summary>
		/// <returns>Prvek, nebo null.</returns>
		public VfkElement Find(string caption, Type elementType)
		{
			foreach (VfkElement element in Elements)
			{
				if (element.Caption == caption && element.GetType() == elementType)
				{
					return element;
				}
			}
			return null;
		}

		private VfkReader CreateReader(Encoding encoding)
		{
			VfkReader reader = new VfkReader(_fileName, encoding, _numberFormat);
			if (ExportSettings != null)
			{
				reader.FormatEmptyStringToNull = ExportSettings.FormatZeroStringtoNull;
			}
			return reader;
		}

		private void Load()
		{
			if (_elements != null)
			{
				return;
			}
			using (VfkReader reader = CreateReader(_encoding))
			{
				VfkHeader header = new VfkHeader(reader);
				// The header reads up to the first element that is not a header element and leaves
				// the reader on it.
				header.LoadChildren(reader);
				ArrayList elements = new ArrayList(50);
				while (!reader.Eof)
				{
					VfkElement element = reader.Element;
					elements.Add(element);
					VfkBlockElement block = element as VfkBlockElement;
					if (block != null)
					{
						block.LoadChildren(reader);
					}
					else
					{
						reader.Read();
					}
				}
				_elements = (VfkElement[])elements.ToArray(typeof(VfkElement));
			}
		}
	}
}
