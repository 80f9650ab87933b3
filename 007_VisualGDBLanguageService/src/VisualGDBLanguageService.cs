/*
 * Adapts an inner ILanguageService to the managed package's LanguageService. Name, comment
 * markers, tokenizer, parser, resolver, colorable items and filter list all come from the inner
 * service. Scanners and colorizers are cached one per buffer and dropped when a colorizer closes.
 * ParseSource sends parse requests to the inner parser, reports brace groups, and re-sends hidden
 * regions only when they differ from the last set stored for that file. Those stored results are
 * removed when a CustomSource is disposed.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;

namespace VisualGDB.LanguageService
{
	class VisualGDBLanguageService : Microsoft.VisualStudio.Package.LanguageService, ILanguageServiceWrapper
	{
		#region Public properties

		readonly ILanguageService _InnerService;
		public override String Name { get { return _InnerService.Name; } }

		LanguagePreferences _Preferences;

		#endregion

		#region Properties

		public ILanguageService InnerService
		{
			get
			{
				return _InnerService;
			}
		}

		#endregion

		#region Protected members

		/// <summary>
		/// Keyed by file name. ParseSource and OnSourceDisposed both access it under a lock on the
		/// dictionary.
		/// </summary>
		protected Dictionary<string, ParseResult> _LastParsedResults = new Dictionary<string, ParseResult>();
		/// <summary>
		/// One entry per buffer, found by reference in GetScanner and removed through
		/// OnCloseScanner.
		/// </summary>
		List<Scanner> _CachedScanners = new List<Scanner>();
		List<CustomColorizer> _CachedColorizers = new List<CustomColorizer>();

		#endregion

		#region Constructor

		public VisualGDBLanguageService(ILanguageService service)
		{
			_InnerService = service;
		}

		#endregion

		/// <summary>
		/// Runs only once the service is sited. A failure is shown in a message box rather than
		/// thrown, so service creation still succeeds.
		/// </summary>
		internal void PerformPostSetSiteInitialization(bool firstTimeSinceInstallation)
		{
			if (firstTimeSinceInstallation)
			{
				try
				{
					UpdateFontAndColorCache();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Font/colors cache resetting failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// If the stored font and color category lacks any of the inner service's colorable items,
		/// this clears that category's cache so the items get reloaded. One category GUID is used
		/// when DTE reports version 11.0 or 12.0, and another otherwise or when DTE is unavailable.
		/// </summary>
		private void UpdateFontAndColorCache()
		{
			if (_InnerService == null || _InnerService.ColorableItems == null || _InnerService.ColorableItems.Length < 1)
				return;

			Guid id;
			DTE dte = GetService(typeof(DTE)) as DTE;
			if (dte != null)
				if (dte.Version == "11.0" || dte.Version == "12.0" )
					id = new Guid("{E0187991-B458-4F7E-8CA9-42C9A573B56C}");
				else
					id = new Guid("{A27B4E24-A735-4d1d-B8E7-9716E1E3D8E0}");
			else
				id = new Guid("{A27B4E24-A735-4d1d-B8E7-9716E1E3D8E0}");

			IVsFontAndColorStorage storage = GetService(typeof(IVsFontAndColorStorage)) as IVsFontAndColorStorage;
			if (storage != null)
			{
				// Opened read-only with defaults loaded. The finally block guarantees
				// CloseCategory runs even if GetItem throws.
				if (storage.OpenCategory(ref id, (uint)(__FCSTORAGEFLAGS.FCSF_READONLY | __FCSTORAGEFLAGS.FCSF_LOADDEFAULTS)) == VSConstants.S_OK)
				{
					bool updated = false;
					try
					{
						ColorableItemInfo[] info = new ColorableItemInfo[1];
						foreach (InvariantColorableItem item in _InnerService.ColorableItems)
						{
							// One failed lookup is enough to need a reset, so the loop stops
							// there.
							if (ErrorHandler.Failed(storage.GetItem(item.Name, info)))
							{
								updated = true;
								break;
							}
						}
					}
					finally
					{
						storage.CloseCategory();
					}

					if (updated)
					{
						Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp;
						Guid sidManager = typeof(IVsFontAndColorCacheManager).GUID;
						Guid sidService = typeof(SVsFontAndColorCacheManager).GUID;
						if ((sp = GetService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider)) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider) != null)
						{
							IntPtr ptr;
							// QueryService returns a COM reference, which is released in the
							// finally block after ClearCache.
							if(sp.QueryService(ref sidService,ref sidManager,out ptr) == VSConstants.S_OK)
								if (ptr != IntPtr.Zero)
									try
									{
										IVsFontAndColorCacheManager mgr = (IVsFontAndColorCacheManager)Marshal.GetObjectForIUnknown(ptr);
										mgr.ClearCache(ref id);
									}
									finally
									{
										Marshal.Release(ptr);
									}
						}
					}
				}
			}
		}

		public override void OnIdle(bool periodic)
		{
			// Once LastParseTime reaches Int32.MaxValue >> 12 (524287), it is set back to 0 before
			// the base idle handling runs.
			CustomSource source = (CustomSource)GetSource(LastActiveTextView);
			if (source != null && source.LastParseTime >= Int32.MaxValue >> 12)
				source.LastParseTime = 0;
			base.OnIdle(periodic);
		}

		public override Source CreateSource(IVsTextLines buffer)
		{
			try
			{
				// The inner service's comment markers are copied field by field into the package's
				// CommentInfo type.
				InvariantCommentInfo cmt = _InnerService.Commenter;
				var Source = new CustomSource(this, buffer, GetColorizer(buffer), new CommentInfo()
				{
					BlockEnd = cmt.BlockEnd,
					BlockStart = cmt.BlockStart,
					LineStart = cmt.LineStart,
					UseLineComments = cmt.UseLineComments
				});
				// Lets OnSourceDisposed remove this file's stored parse result when the source
				// goes away.
				Source.Disposed += new EventHandler(OnSourceDisposed);
				return Source;
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		/// <summary>
		/// After the entry is removed, the next parse of the same file name re-sends all hidden
		/// regions.
		/// </summary>
		void OnSourceDisposed(object sender, EventArgs e)
		{
			if (!(sender is CustomSource))
				return;
			CustomSource source = sender as CustomSource;
			lock (_LastParsedResults)
				_LastParsedResults.Remove(source.FileName);
		}
		
		public override AuthoringScope ParseSource(ParseRequest req)
		{
			switch (req.Reason)
			{
				case ParseReason.MemberSelect:
				case ParseReason.HighlightBraces:
				case ParseReason.MemberSelectAndHighlightBraces:
				case ParseReason.MatchBraces:
				case ParseReason.Check:
				case ParseReason.CompleteWord:
				case ParseReason.DisplayMemberList:
					// The inner parser is told whether brace matching and hidden regions are
					// wanted, so it can skip work the sink will not use.
					ParseResult parsed = _InnerService.Parser.ParseSource(new ParseRequestWrapper(req), req.Sink.BraceMatching, req.Sink.HiddenRegions);

					if (parsed.Braces != null && req.Sink.BraceMatching)
					{
						TextSpan[] span;
						// Each entry is one group of locations. Two spans become a pair, three or
						// more become a triple from the first three, and fewer than two are
						// ignored.
						foreach (TextSpanWrapper[] locations in parsed.Braces)
						{
							span = WrapperConverters.Convert(locations);

							if (span.Length == 2)
							{
								req.Sink.MatchPair(span[0], span[1], 1);
								continue;
							}
							else
								if (span.Length >= 3)
								{
									req.Sink.MatchTriple(span[0], span[1], span[2], 1);
									continue;
								}
						}
					}

					if (parsed.HiddenRegions != null && req.Sink.HiddenRegions)
					{
						lock (_LastParsedResults)
						{
							// Hidden regions are re-sent only for a file seen for the first time
							// or when the new list differs element by element.
							if (!_LastParsedResults.ContainsKey(req.FileName) ||
								!CompareLists(_LastParsedResults[req.FileName].HiddenRegions, parsed.HiddenRegions))
							{
								// The old regions are cleared through the requesting Source before
								// the new set is added.
								if (req.Callback != null && req.Callback.Target != null && req.Callback.Target is Microsoft.VisualStudio.Package.Source)
								{
									(req.Callback.Target as Microsoft.VisualStudio.Package.Source).RemoveHiddenRegions();
								}
								foreach (ParseResult.HiddenRegion region in parsed.HiddenRegions)
								{
									// Set inside the loop, so it is only set when at least one
									// region exists.
									req.Sink.ProcessHiddenRegions = true;
									req.Sink.AddHiddenRegion(new NewHiddenRegion()
									{
										dwBehavior = (uint)HIDDEN_REGION_BEHAVIOR.hrbEditorControlled,
										dwState = (uint)HIDDEN_REGION_STATE.hrsExpanded,
										iType = (int)HIDDEN_REGION_TYPE.hrtCollapsible,
										pszBanner = region.Banner,
										tsHiddenText = WrapperConverters.Convert(region.Span)
									});
								}

								// Stored only after the regions have been sent. A parse whose
								// HiddenRegions is null leaves the previous entry unchanged.
								_LastParsedResults[req.FileName] = parsed;
							}
						}
					}

					return new CustomAuthoringScope(parsed, _InnerService.Resolver);
				default:
					// Other reasons are not parsed. The scope gets a null parse result, and its
					// GetDeclarations rejects these reasons anyway.
					return new CustomAuthoringScope(null, _InnerService.Resolver);
			}
		}

		/// <summary>
		/// Returns false when exactly one list is null, when counts differ, or when any pair
		/// differs in nullness or in Equals. For example, [a,b] against [a,c] fails at index 1.
		/// </summary>
		private static bool CompareLists<T>(IList<T> list1, IList<T> list2)
		{
			if (list1 == null && list2 != null)
				return false;
			if (list2 == null && list1 != null)
				return false;

			if (list1.Count != list2.Count)
				return false;
			for (int index = 0; index < list1.Count; index++)
			{
				if ((list1[index] == null) != (list2[index] == null))
					return false;
				if (list1[index] != null)
					if (!list1[index].Equals(list2[index]))
						return false;
			}

			return true;
		}

		public override LanguagePreferences GetLanguagePreferences()
		{
			if (_Preferences == null)
			{
				// Created once, on first request, using the GUID of the inner service's runtime
				// type, then reused.
				_Preferences = new LanguagePreferences(base.Site, _InnerService.GetType().GUID, this.Name);
				_Preferences.Init();
			}

			return _Preferences;
		}

		public override IScanner GetScanner(IVsTextLines buffer)
		{
			// Buffers are matched by reference. A new scanner gets a fresh tokenizer from the
			// inner service.
			foreach (Scanner scanner in _CachedScanners)
			{
				if (scanner.Buffer == buffer)
					return scanner;
			}

			Scanner result = new Scanner(buffer, _InnerService.GetTokenizer());
			_CachedScanners.Add(result);
			return result;
		}

		internal void OnCloseColorizer(CustomColorizer c)
		{
			// The null check matters because Dispose sets this list to null.
			if (_CachedColorizers != null)
				if (_CachedColorizers.Contains(c))
					_CachedColorizers.Remove(c);
		}
		internal void OnCloseScanner(Scanner s)
		{
			if (s == null)
				return;
			if (_CachedScanners != null)
				if (_CachedScanners.Contains(s))
					_CachedScanners.Remove(s);
		}

		/// <summary>
		/// Disposes every cached colorizer, then drops the list. Cached scanners are left as they
		/// are.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (_CachedColorizers != null)
			{
				foreach (CustomColorizer cc in _CachedColorizers)
					cc.Dispose();
				_CachedColorizers.Clear();
				_CachedColorizers = null;
			}
		}

		/// <summary>
		/// Indices start at 1: index k maps to ColorableItems[k-1]. With 3 items, 1..3 are valid,
		/// and 0 or 4 raise an ArgumentNullException.
		/// </summary>
		public override int GetColorableItem(int index, out IVsColorableItem item)
		{
			try
			{
				if (_InnerService.ColorableItems == null || _InnerService.ColorableItems.Length == 0)
					return base.GetColorableItem(index, out item);

				if (index > 0 && index <= _InnerService.ColorableItems.Length)
				{
					InvariantColorableItem invariantItem = _InnerService.ColorableItems[index - 1];
					// The stored fore and back color numbers are cast straight to COLORINDEX, and
					// font flags to FONTFLAGS.
					item = new ColorableItem(invariantItem.Name, invariantItem.DisplayName, (COLORINDEX)invariantItem.ForeColor, (COLORINDEX)invariantItem.BackColor, invariantItem.HiForeColor, invariantItem.HiBackColor, (FONTFLAGS)invariantItem.FontFlags);
					return VSConstants.S_OK;
				}
				else
					throw new ArgumentNullException("index");
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		public override int GetItemCount(out int count)
		{
			// Falls back to the base class under the same condition as GetColorableItem and
			// GetColorizer, so the three stay consistent.
			if (_InnerService.ColorableItems == null || _InnerService.ColorableItems.Length == 0)
				return base.GetItemCount(out count);
			count = _InnerService.ColorableItems.Length;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// With no colorable items, the base colorizer is used and nothing is cached. Otherwise
		/// colorizers are cached per buffer and built on GetScanner's scanner for the same buffer.
		/// </summary>
		public override Colorizer GetColorizer(IVsTextLines buffer)
		{
			if (_InnerService.ColorableItems == null || _InnerService.ColorableItems.Length == 0)
				return base.GetColorizer(buffer);

			foreach (CustomColorizer cc in _CachedColorizers)
			{
				if (cc.Buffer == buffer)
					return cc;
			}

			CustomColorizer result = new CustomColorizer(this, buffer, GetScanner(buffer));
			_CachedColorizers.Add(result);
			return result;
		}

		public override string GetFormatFilterList()
		{
			// Passed straight through from the inner service.
			return _InnerService.FormatFilterList;
		}

	}
}
