/*
 * Exercises document-classification projects through xUnit facts that share the engine collection
 * and the folder field of the TempFolder base. Page images are drawn into that folder with
 * DrawText and added to classes as documents. The project must be trained with Train before any
 * classify call. Trained builds the common two-class project with a stop word, a meta word and a
 * weighted n-gram. Tests save and reopen projects to see what survives, check the refusals a
 * project makes, and compare confidences from pages, files and plain text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;
using static Galtarix.OmniPageCSDK.Tests.TestImages;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Document classification projects: classes, documents, attributes, vocabulary and their rules.
	/// </summary>
	[Collection( "Engine" )]
	public class ClassificationTests : TempFolder
	{
		/// <summary>
		/// Returns the path DrawText gives for the drawn page in the test folder; that path later
		/// comes back as a document's OriginalPath.
		/// </summary>
		private string DrawPage( string name, string text )
		{
			return DrawText( text, Path.Combine( folder, name ) );
		}

		/// <summary>
		/// Builds a two-class project with one drawn page per class, BY as an English stop word,
		/// runs of digits mapped to the meta word &lt;NUMBER&gt;, and the high-weight n-gram kind
		/// regards on Letters. Train runs last so that the vocabulary set above takes part in
		/// training. The classes are handed out so tests can compare identities.
		/// </summary>
		private DCProject Trained( string name, out DCClass invoices, out DCClass letters )
		{
			DCProject project = new DCProject( Path.Combine( folder, name ), 0 );
			invoices = project.AddClass( "Invoices" );
			letters = project.AddClass( "Letters" );
			project.AddDocument( invoices, DrawPage( "i.png", "INVOICE number 4711\nTotal amount due\nPayment by bank transfer" ), 0 );
			project.AddDocument( letters, DrawPage( "l.png", "Dear Madam\nThank you for your letter\nKind regards from Berlin" ), 0 );
			project.SetStopWords( LANGUAGES.ENG, new List<DCStopWord> { new DCStopWord { Word = "BY" } } );
			// ProcessedText in the trained-project test shows the pattern at work: 5120 becomes
			// <NUMBER>.
			project.SetMetaWords( LANGUAGES.ENG, new List<DCMetaWord> { new DCMetaWord { Value = "<NUMBER>", Pattern = "[0-9]+" } } );
			letters.SetNGrams( LANGUAGES.ENG, new List<DCClassNGram> { new DCClassNGram { Words = "kind, regards", Value = "kind regards", Weight = DCNGramWeight.DCNGW_HIGH } } );
			project.Train();
			return project;
		}

		[Fact]
		public void ProjectIsSavedAndOpenedAgain()
		{
			// Both pages are drawn before the project exists, so their paths can be compared with
			// OriginalPath after reopening.
			string invoice = DrawPage( "invoice.png", "INVOICE Total amount due" );
			string letter = DrawPage( "letter.png", "Dear Sir, kind regards" );
			string file = Path.Combine( folder, "project.dcp" );
			using( DCProject project = new DCProject( file, 0 ) )
			{
				DCClass invoices = project.AddClass( "Invoices" );
				DCClass letters = project.AddClass( "Letters" );
				invoices.SetAttribute( "kind", "bill" );
				invoices.SetAttribute( "tax", "19%" );
				// The tab inside the value checks that attribute text comes back unchanged after
				// Save and Open.
				project.AddDocument( invoices, invoice, 0 ).SetAttribute( "source", "scan\t1" );
				project.AddDocument( letters, letter, 0 );
				// The hidden flag is saved with the rest, as the reopened flags false, true show.
				letters.IsHidden = true;
				// IsChanged turns true with the edits and false again once Save has written them.
				Assert.True( project.IsChanged() );
				project.Save();
				Assert.False( project.IsChanged() );
			}
			// Reopened from the file, the project keeps class order, attributes, hidden flags and
			// each document's path and page. It reports no change and is not trained, since Train
			// was never called.
			using( DCProject project = DCProject.Open( file, 0 ) )
			{
				List<DCClass> classes = project.Classes;
				Assert.Equal( new[] { "Invoices", "Letters" }, classes.Select( c => c.Name ) );
				Assert.Equal( new Dictionary<string, string> { { "kind", "bill" }, { "tax", "19%" } }, classes[0].Attributes );
				Assert.Equal( new[] { false, true }, classes.Select( c => c.IsHidden ) );
				DCDocument doc = Assert.Single( classes[0].Documents );
				Assert.Equal( invoice, doc.OriginalPath );
				Assert.Equal( 0, doc.Page );
				Assert.Equal( "scan\t1", doc.GetAttribute( "source" ) );
				Assert.Equal( "", doc.Warnings );
				Assert.Equal( letter, Assert.Single( classes[1].Documents ).OriginalPath );
				Assert.False( project.IsChanged() );
				Assert.False( project.IsTrained() );
			}
		}

		[Fact]
		public void VocabularyIsSetReadAndCleared()
		{
			// The casts pick two distinct language values; only lang is filled, so other shows
			// that vocabulary is kept per language.
			LANGUAGES lang = (LANGUAGES)1, other = (LANGUAGES)2;
			using( DCProject project = new DCProject( "*vocabulary.dcp", 0 ) )
			{
				DCClass cls = project.AddClass( "Invoices" );
				// Quotes, an ampersand, a newline and a tab check that meta words come back
				// exactly as set.
				project.SetMetaWords( lang, new List<DCMetaWord> { new DCMetaWord { Value = "<AMOUNT & \"sum\">", Pattern = "[0-9]+\n\t" } } );
				// The non-ASCII stop word checks character round trips, and the read-back order is
				// the order set.
				project.SetStopWords( lang, new[] { "the", "für" }.Select( w => new DCStopWord { Word = w } ).ToList() );
				// Every n-gram field gets a distinct value, one drift negative, so the read-back
				// can be compared field by field.
				cls.SetNGrams( lang, new List<DCClassNGram> { new DCClassNGram { Words = "Total,Amount", Value = "total amount", Weight = (DCNGramWeight)2, GroupId = 3,
					Left = 10, Top = 20, Right = 300, Bottom = 40, DriftCX = -5, DriftCY = 7 } } );

				DCMetaWord meta = Assert.Single( project.GetMetaWords( lang ) );
				Assert.Equal( ( "<AMOUNT & \"sum\">", "[0-9]+\n\t" ), ( meta.Value, meta.Pattern ) );
				Assert.Equal( new[] { "the", "für" }, project.GetStopWords( lang ).Select( w => w.Word ) );
				DCClassNGram ngram = Assert.Single( cls.GetNGrams( lang ) );
				Assert.Equal( ( "Total,Amount", "total amount", (DCNGramWeight)2, 3 ), ( ngram.Words, ngram.Value, ngram.Weight, ngram.GroupId ) );
				Assert.Equal( new long[] { 10, 20, 300, 40, -5, 7 }, new[] { ngram.Left, ngram.Top, ngram.Right, ngram.Bottom, ngram.DriftCX, ngram.DriftCY } );
				Assert.Empty( project.GetStopWords( other ) );

				// After each Clear call the matching Get returns an empty list, not null, as
				// Assert.Empty requires.
				project.ClearMetaWords( lang );
				project.ClearStopWords( lang );
				cls.ClearNGram( lang );
				Assert.Empty( project.GetMetaWords( lang ) );
				Assert.Empty( project.GetStopWords( lang ) );
				Assert.Empty( cls.GetNGrams( lang ) );
			}
		}

		[Fact]
		public void ClassifyingBeforeTrainingFails()
		{
			using( DCProject project = new DCProject( "*untrained.dcp", 0 ) )
			{
				project.AddClass( "Invoices" );
				// The two calls fail in different ways: ClassifyText throws CSDKException carrying
				// RECERR_DCNotTrained, while CalculateBestConfidence throws
				// InvalidOperationException, so callers must handle both types.
				CSDKException e = Assert.Throws<CSDKException>( () => project.ClassifyText( "INVOICE", out _, out _, out _ ) );
				Assert.Equal( RECERR.RECERR_DCNotTrained, e.RECERR );
				Assert.Throws<InvalidOperationException>( () => project.CalculateBestConfidence( 1, 1, 1 ) );
			}
		}

		[Fact]
		public void ProjectRulesHold()
		{
			string invoice = DrawPage( "invoice.png", "INVOICE" );
			string file = Path.Combine( folder, "rules.dcp" );
			using( DCProject project = new DCProject( file, 0 ) )
			{
				DCClass a = project.AddClass( "A" ), b = project.AddClass( "B" );
				// Class names must be unique. The alien class stays outside Classes and cannot be
				// deleted. Page 1 of a one-page image is refused.
				Assert.Throws<CSDKException>( () => project.AddClass( "A" ) );
				Assert.DoesNotContain( project.Classes, c => c == project.AlienClass );
				Assert.Throws<CSDKException>( () => project.DeleteClass( project.AlienClass ) );
				Assert.Throws<CSDKException>( () => project.AddDocument( a, invoice, 1 ) );

				DCDocument doc = project.AddDocument( a, invoice, 0 );
				// With only A holding a document, the project warns about its class count and the
				// empty B carries a warning of its own; the project warning is empty again once A
				// has a document too.
				Assert.Contains( "1 classes", project.Warnings );
				Assert.NotEqual( "", b.Warnings );
				// MoveDocument carries the document's file along: A's folder is left empty and B's
				// holds one file.
				project.MoveDocument( doc, b );
				Assert.Empty( a.Documents );
				Assert.Empty( Directory.GetFiles( a.Folder ) );
				Assert.Single( Directory.GetFiles( b.Folder ) );
				project.AddDocument( a, invoice, 0 );
				Assert.Equal( "", project.Warnings );
				project.Save();
				project.Export( "*exported.dcp" );
				// Deleting the drawn source leaves the moved document without warnings, since B's
				// folder holds a file of its own.
				File.Delete( invoice );
				Assert.Equal( "", b.Documents[0].Warnings );
			}
			// The file exists now, so the constructor with 0 refuses it, while the one with 1
			// below replaces it with an empty project.
			Assert.Throws<CSDKException>( () => new DCProject( file, 0 ) );
			using( DCProject exported = DCProject.Open( "*exported.dcp", 0 ) )
			{
				Assert.Equal( new[] { "A", "B" }, exported.Classes.Select( c => c.Name ) );
				Assert.Equal( "", exported.Classes[1].Documents[0].Warnings );
			}
			using( DCProject replaced = new DCProject( file, 1 ) )
				Assert.Empty( replaced.Classes );
		}

		[Fact]
		public void TrainedProjectClassifiesPagesTextsAndFiles()
		{
			// These pages are worded differently from the training pages, so classification rests
			// on shared words, not on identical images.
			string invoice = DrawPage( "invoice.png", "INVOICE number 5120\nAmount due by Friday\nBank transfer" );
			string letter = DrawPage( "letter.png", "Dear Sir\nThank you for your kind letter\nBest regards" );
			// Declared outside the using so the reopened project can be checked against the same
			// boosted confidence.
			uint boosted;
			using( DCProject project = Trained( "trained.dcp", out DCClass invoices, out DCClass letters ) )
			{
				// Each class's one document matches its own class fully.
				Assert.Equal( 100, project.TrainingConfidence );
				// The filtered text is lower-cased, has the number replaced by <NUMBER> and the
				// stop word BY dropped, and joins the lines with single spaces.
				Assert.Equal( "invoice number <NUMBER> amount due friday bank transfer", project.ProcessedText( invoice, 0, DCTextProcessorPhase.DCTPP_FILTERED ) );
				// The single match must agree with the best class and confidence handed out
				// through the out parameters.
				DCMatch match = Assert.Single( project.ClassifyDocument( invoice, 0, out DCClass best, out uint confidence, out bool confident ) );
				Assert.True( best == invoices && match.Class == invoices && match.Confidence == confidence && confident );
				Assert.InRange( confidence, 60u, 99u );
				// GetLogForTestDoc returns the path of a log file whose text names the best class
				// and whether it was confident.
				Assert.Contains( "Best: Invoices, confident", File.ReadAllText( project.GetLogForTestDoc( invoice, 0 ) ) );
				// Classifying the recognised text of the same page gives the same class and the
				// same confidence as classifying the image.
				project.ClassifyText( project.ProcessedText( invoice, 0, DCTextProcessorPhase.DCTPP_RECOGNIZED ), out best, out uint textConfidence, out _ );
				Assert.True( best == invoices && textConfidence == confidence );
				using( Page page = new Page( letter, 0 ) )
					Assert.True( project.ClassifyPage( page, out best, out confidence, out confident )[0].Class == letters && best == letters && confident );

				// The n-gram counts only with its words in order: the reversed text gets the plain
				// score, the ordered text exactly 30 more.
				project.ClassifyText( "regards kind", out _, out uint plain, out _ );
				project.ClassifyText( "kind regards", out _, out boosted, out _ );
				Assert.Equal( plain + 30, boosted );
				// With the threshold one above the boosted score, the same text is no longer
				// confident, so the flag follows ConfidenceThreshold.
				project.ConfidenceThreshold = (int)boosted + 1;
				project.ClassifyText( "kind regards", out _, out _, out confident );
				Assert.False( confident );
				// Callers must check best for null: unknown text yields no match at all, not the
				// alien class.
				Assert.Empty( project.ClassifyText( "zebra", out best, out confidence, out confident ) );
				Assert.True( best == null && confidence == 0 && !confident );
				project.Save();
			}
			using( DCProject project = DCProject.Open( Path.Combine( folder, "trained.dcp" ), 0 ) )
			{
				Assert.True( project.IsTrained() );
				// Train still succeeds with every class folder deleted, and the n-gram score is
				// unchanged.
				project.Classes.ForEach( c => Directory.Delete( c.Folder, true ) );
				project.Train();
				project.ClassifyText( "kind regards", out DCClass best, out uint confidence, out _ );
				Assert.True( best.Name == "Letters" && confidence == boosted );
			}
		}

		[Fact]
		public void BestConfidenceAndMatchesAreEvaluated()
		{
			using( DCProject project = Trained( "best.dcp", out DCClass invoices, out DCClass letters ) )
			{
				DCClass alien = project.AlienClass, best;
				// The reminder shares words with the invoice page; although it is stored in the
				// alien class, the page is expected to classify as an invoice.
				DCDocument reminder = project.AddDocument( alien, DrawPage( "reminder.png", "Payment reminder\nTotal amount due today" ), 0 );
				project.Train();
				uint confidence;
				using( Page page = project.CreatePage( reminder ) )
					project.ClassifyPage( page, out best, out confidence, out _ );
				Assert.True( best == invoices );
				Assert.Equal( 0, project.CalculateBestConfidence( 1, 1, 0 ) );
				Assert.Equal( (int)confidence + 1, project.CalculateBestConfidence( 1, 1, 1 ) );

				// Each row gives the project type, predicted class, confidence level and target,
				// then the decision and selected class EvalDCMatchInfo must return at threshold
				// 50. In an open project a level below 50 selects the alien class, which makes an
				// invoice a false negative and an alien page correct. A closed project keeps the
				// prediction at 49. A confident wrong class counts as misclassified, and a
				// confident class on an alien page counts as a false positive.
				foreach( var (type, predicted, level, target, decision, selected) in new[] {
					( DCProjectType.DCPT_OPEN, invoices, 50, invoices, DCMatchDecision.DCMD_CORRECT, invoices ),
					( DCProjectType.DCPT_OPEN, invoices, 49, invoices, DCMatchDecision.DCMD_FALSE_NEGATIVE, alien ),
					( DCProjectType.DCPT_CLOSED, invoices, 49, invoices, DCMatchDecision.DCMD_CORRECT, invoices ),
					( DCProjectType.DCPT_OPEN, letters, 80, invoices, DCMatchDecision.DCMD_MISCLASSIFIED, letters ),
					( DCProjectType.DCPT_OPEN, invoices, 80, alien, DCMatchDecision.DCMD_FALSE_POSITIVE, invoices ),
					( DCProjectType.DCPT_OPEN, invoices, 49, alien, DCMatchDecision.DCMD_CORRECT, alien ) } )
				{
					DCProject.EvalDCMatchInfo( type, predicted, level, target, 50, out DCMatchDecision d, out DCClass s );
					Assert.True( d == decision && s == selected );
				}
			}
		}
	}
}
