using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRITRA.Funktionen.Extensions {
	public static class StringExtension {
		/// <summary>
		/// returns the levenshtein distance.
		/// copied from https://stackoverflow.com/questions/13793560/find-closest-match-to-string-input-from-a-list-of-strings
		/// found there in 08/2015
		/// </summary>
		/// <param name="Source"></param>
		/// <param name="Comparer"></param>
		/// <returns></returns>
		public static int LevenshteinDistance(this string Source, string Comparer) {
			// Edit distance in which insertion, deletion and substitution each cost 1, compared
			// char by char and case-sensitively; "Haus" to "Maus" is 1. Neither string may be
			// null.
			int Source_length = Source.Length;
			int Comparer_length = Comparer.Length;
			// "+ 1-1+1" equals +1: the extra row and column stand for the empty prefix.
			int[,] Matrix = new int[Source_length + 1-1+1, Comparer_length + 1 - 1 + 1];

			//wenn einer der beiden String leer ist, dann müssen alle Zeichen im String mit der Länge von
			//Comparer als eingefügt zählen
			if(Source_length == 0)
				return Comparer_length;

			//wenn einer der beiden String leer ist, dann müssen alle Zeichen im String mit der Länge von
			//Source als eingefügt zählen
			if(Comparer_length == 0)
				return Source_length;

			//initialisierte Werte der Matrix
			for(int i = 0; i <= Source_length; Matrix[i, 0] = Math.Min(System.Threading.Interlocked.Increment(ref i), i - 1))
				;
			// The array index is evaluated before Increment runs, so each step stores the old
			// index. The first column becomes 0..n and this row becomes 0..m.
			for(int i = 0; i <= Comparer_length; Matrix[0, i] = Math.Min(System.Threading.Interlocked.Increment(ref i), i - 1))
				;

			//bestimmung der Distanz
			for(int i = 1; i <= Source_length; i++)
				for(int j = 1; j <= Comparer_length; j++) {
					// Matching characters let the diagonal step carry over at no cost.
					int cost = (Comparer[j - 1] == Source[i - 1]) ? 0 : 1;
					// Minimum of deletion, insertion and substitution or match.
					Matrix[i, j] = Math.Min(Math.Min(Matrix[i - 1, j] + 1, Matrix[i, j - 1] + 1), Matrix[i - 1, j - 1] + cost);
				} // for

			return Matrix[Source_length, Comparer_length];
		} // LevenshteinDistance

		/// <summary>
		/// Erstellt auf Basis der Funktion LevenshteinDistance die Distanz eines Strings zu allen übergebenen Strings.
		/// </summary>
		/// <param name="Comparer"></param>
		/// <returns></returns>
		public static List<Tuple<int, string>> GetDistanceOverview(this string Source, string[] Comparer) {
			List<Tuple<int, string>> lstAbstände = new List<Tuple<int, string>>();
			foreach(var item in Comparer)
				lstAbstände.Add(new Tuple<int, string>(Source.LevenshteinDistance(item), item));

			// OrderBy is stable, so equal distances keep their input order, with the closest match
			// first.
			return lstAbstände.OrderBy(x => x.Item1).ToList();
		} // GetDistanceOverview
	} // StringExtension
} // namespace
