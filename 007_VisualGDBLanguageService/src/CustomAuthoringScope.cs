/*
 * Answers the editor's authoring-scope queries from a stored parse result and resolver. Only
 * member completion does real work: it passes the parse result and caret position to the resolver
 * and wraps the returned list in Declarations. Goto, data tips and method tips always come back
 * empty.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;

namespace VisualGDB.LanguageService
{
	class CustomAuthoringScope:AuthoringScope
	{
		protected IResolver _Resolver;
		/// <summary>
		/// Can be null: ParseSource builds a scope with no parse result for reasons it does not
		/// parse.
		/// </summary>
		protected ParseResult _ParseResult;

		public CustomAuthoringScope(ParseResult parseResult,IResolver resolver)
		{
			_ParseResult = parseResult;
			_Resolver = resolver;
		}

		public override string Goto(VSConstants.VSStd97CmdID cmd, IVsTextView textView, int line, int col, out TextSpan span)
		{
			span = new TextSpan();
			return null;
		}

		public override Microsoft.VisualStudio.Package.Methods GetMethods(int line, int col, string name)
		{
			return new Methods(new List<Method>());
		}

		public override Microsoft.VisualStudio.Package.Declarations GetDeclarations(IVsTextView view, int line, int col, TokenInfo info, ParseReason reason)
		{
			IList<Declaration> decl;

			switch (reason)
			{
				case ParseReason.MemberSelect:
				case ParseReason.MemberSelectAndHighlightBraces:
				case ParseReason.CompleteWord:
				case ParseReason.DisplayMemberList:
					// The resolver gets the parse result from ParseSource along with the caret
					// line and column.
					decl = _Resolver.FindMembers(_ParseResult, line, col);
					break;
				default:
					// Any other reason raises an ArgumentException instead of returning an empty
					// list.
					throw new ArgumentException("reason");
			}

			return new Declarations(decl);
		}

		public override string GetDataTipText(int line, int col, out TextSpan span)
		{
			span = new TextSpan();
			return null;
		}
	}
}
