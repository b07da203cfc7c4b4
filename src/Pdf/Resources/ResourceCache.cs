/*
 * Gathers the resources that content refers to (fonts, patterns, shadings, images and graphics
 * states), with one sorted list per kind. It writes them in two passes: WriteResourceDictionaries
 * writes the name-to-reference entries and WriteResourceObjects writes each object body. Fonts are
 * shared by a string key and images by a long key from the caller. The other creation methods add
 * a new entry on every call that creates one. Both passes visit the kinds in the same order, and
 * each list enumerates in key order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using adq;
using App.Pdf.FontBases;
using aqw;
using awn;
using BrushRendering;
using bxa;
using cc;
using Config2;
using GradientBrushes;
using ImageRecording;
using Imaging2;
using Markup2;
using Transforms2;

#pragma warning disable 1591

namespace Pdf.Resources
{
	internal class ResourceCache
	{
		private IDocumentContext document;

		/// <summary>
		/// Keyed by GetFontKey strings. The other lists are keyed by each node's resource number.
		/// </summary>
		private SortedList fonts;

		private SortedList patterns;

		private SortedList shadings;

		private SortedList xObjects;

		private SortedList graphicsStates;

		/// <summary>
		/// Maps the caller's image key to its recorder, so one key reuses one XObject entry.
		/// </summary>
		private Hashtable imagesByKey;

		/// <summary>
		/// Filled once by the static constructor. For each kind, Key is the dictionary name and
		/// Value is the resource prefix.
		/// </summary>
		private static Hashtable names;

			internal ResourceCache(IDocumentContext document)
			{
				fonts = new SortedList();
				patterns = new SortedList();
				shadings = new SortedList();
				xObjects = new SortedList();
				graphicsStates = new SortedList();
				imagesByKey = new Hashtable();
				this.document = document;
			}

			internal int GetCount(RecordKind kind)
			{
				return GetList(kind).Count;
			}

			internal FontBase GetOrCreateFont(string fontName, FontStyle fontStyle, bool flag)
			{
				// The indexer returns null for a missing key, so a font is created and stored only
				// on the first request for that name, style and flag.
				string text = GetFontKey(fontName, fontStyle, flag);
				SortedList sortedList = GetList(RecordKind.Font);
				FontBase font = (FontBase)sortedList[text];
				if (font == null)
				{
					font = FontBase.CreateFont(document, fontName, fontStyle, flag);
					sortedList.Add(text, font);
				}
				return font;
			}

			internal BrushResource GetOrCreateBrush(Brush brush)
			{
				LinearGradientBrush2 gradient = brush as LinearGradientBrush2;
				BrushResource resource = null;
				if (gradient != null)
				{
					resource = new BrushResource(document, gradient);
					SortedList sortedList = GetList(RecordKind.Shading);
					// SortedList.Add throws ArgumentException if another entry already has this
					// resource number.
					sortedList.Add(resource.GetResourceNumber(), resource);
					return resource;
				}
				// Any brush other than LinearGradientBrush2 gets no shading resource, and the
				// caller receives null.
				return null;
			}

			internal BrushPainter GetOrCreatePattern(Brush brush)
			{
				// A new painter is registered on every call, and equal brushes share nothing.
				BrushPainter painter = BrushPainter.Create(brush, document);
				SortedList sortedList = GetList(RecordKind.Pattern);
				sortedList.Add(painter.GetResourceNumber(), painter);
				return painter;
			}

			internal ScaleTransform GetOrCreateGraphicsState()
			{
				ScaleTransform transform = new ScaleTransform(document);
				SortedList sortedList = GetList(RecordKind.Shading);
				sortedList.Add(transform.GetResourceNumber(), transform);
				return transform;
			}

			/// <summary>
			/// Unlike GetOrCreateImage, this always adds a new recorder, even for an image that was
			/// added before.
			/// </summary>
			internal ImageRecorder CreateImage(ImageBase image)
			{
				SortedList sortedList = GetList(RecordKind.XObject);
				ImageRecorder recorder = new ImageRecorder(document, image);
				sortedList.Add(recorder.GetResourceNumber(), recorder);
				return recorder;
			}

			internal ImageRecorder GetOrCreateImage(ImageBase image, long key)
			{
				SortedList sortedList = GetList(RecordKind.XObject);
				// Only the first call for a key creates and registers a recorder. Later calls
				// return that recorder and ignore the image argument.
				if (!imagesByKey.ContainsKey(key))
				{
					ImageRecorder recorder = new ImageRecorder(document, image);
					imagesByKey[key] = recorder;
					sortedList.Add(recorder.GetResourceNumber(), recorder);
					return recorder;
				}
				return (ImageRecorder)imagesByKey[key];
			}

			internal void WriteResourceDictionaries(ContentWriter writer)
			{
				WriteDictionary(RecordKind.Font, writer);
				WriteDictionary(RecordKind.ExtGState, writer);
				WriteDictionary(RecordKind.Pattern, writer);
				WriteDictionary(RecordKind.Shading, writer);
				WriteDictionary(RecordKind.XObject, writer);
			}

			internal void WriteResourceObjects(ContentWriter writer)
			{
				WriteObjects(RecordKind.Font, writer);
				WriteObjects(RecordKind.ExtGState, writer);
				WriteObjects(RecordKind.Pattern, writer);
				WriteObjects(RecordKind.Shading, writer);
				WriteObjects(RecordKind.XObject, writer);
			}

			private void WriteDictionary(RecordKind kind, ContentWriter writer)
			{
                if (FeatureFlags.atbg(13292))
                {
                    SortedList sortedList = GetList(kind);
                    // An empty list writes nothing, so kinds that are not used leave no empty
                    // dictionary.
                    if (sortedList.Count == 0)
                    {
                        return;
                    }
                    writer.WriteFormat(FeatureFlags.atbh(261584), GetDictionaryName(kind));
                    writer.BeginDictionary();
                    foreach (DictionaryEntry item in sortedList)
                    {
                        NodeBase node = (NodeBase)item.Value;
                        // Each entry is named /F plus its resource number with no decimals,
                        // pointing at the node's indirect reference. For example, number 12 gives
                        // /F12.
                        writer.WriteNameValue(string.Format(CultureInfo.InvariantCulture, "/F{0:F0}", node.GetResourceNumber()), node.GetIndirectReference());
                    }
                    writer.EndDictionary();
                }
			}

			private void WriteObjects(RecordKind kind, ContentWriter writer)
			{
				SortedList sortedList = GetList(kind);
				if (sortedList.Count == 0)
				{
					return;
				}
				foreach (DictionaryEntry item in sortedList)
				{
					NodeBase node = (NodeBase)item.Value;
					// Each node writes its own indirect object, in resource-number order within
					// the kind.
					node.WriteObject(writer);
				}
			}

			internal static string GetDictionaryName(RecordKind kind)
			{
				return ((NamePair)names[kind]).Key;
			}

			internal static string GetResourcePrefix(RecordKind kind)
			{
				return ((NamePair)names[kind]).Value;
			}

			private static string GetFontKey(string fontName, FontStyle fontStyle, bool flag)
			{
				// A font named Sans with FontStyle.Bold (value 1) and flag true gives the key
				// Sans|1|True.
				return string.Format("{0}|{1:N0}|{2}", fontName, (int)fontStyle, flag);
			}

            [Flag(true)]
			private SortedList GetList(RecordKind kind)
			{
				switch (kind)
				{
				default:
					// Any kind other than the five handled here throws.
					throw new Exception("Not supported resource type");
				case RecordKind.Font:
					return fonts;
				case RecordKind.Pattern:
					return patterns;
				case RecordKind.Shading:
					return shadings;
				case RecordKind.XObject:
					return xObjects;
				case RecordKind.ExtGState:
					return graphicsStates;
				}
			}

			static ResourceCache()
			{
				if (FeatureFlags.atbg(13296))
				{
					return;
				}
				names = new Hashtable();
				names.Add(RecordKind.Font, new NamePair("Fonts", "FApp"));
				names.Add(RecordKind.Pattern, new NamePair("Patterns", "PApp"));
				names.Add(RecordKind.Shading, new NamePair("Shadings", "SApp"));
				names.Add(RecordKind.XObject, new NamePair("XObjects", "XObj"));
				names.Add(RecordKind.ExtGState, new NamePair("ExtGStates", "GApp"));
			}
		}
}
