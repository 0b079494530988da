/*
 * Holds four output clock frequencies in input order and records which outputs are whole multiples
 * of others. The four-value constructor wraps each frequency in an Output tagged with its 1-based
 * position, then fills the 4-by-4 relation table. That order matters because findRelations reads
 * the frequencies through the indexer, which uses 0-based positions.
 */
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	public class Si533xOutputFrequencies
	{

        #region contains each Output clock object
       public class Output
		{
            public LegacyRationalFraction _frequency;
			public int _rank;
			/// <summary>
			/// The 1-based position from the constructor, so the first frequency has location 1
			/// while the indexer reaches it with 0.
			/// </summary>
			public int _location;

			public Output(LegacyRationalFraction Frequency, int Location)
			{
                _frequency = Frequency;
				_location = Location;
                // Every Output starts with rank -1.
                _rank      = -1;

			}

            public LegacyRationalFraction Frequency
			{
				get{return _frequency;}
			}

			public int Rank
			{
				get{return _rank;}
			}

			public int Location
			{
				get{return _location;}
			}

		}
		#endregion 

		private ArrayList _orderedFrequencies;
        private bool[,] _multOutputs;

        #region constructors
        public Si533xOutputFrequencies(LegacyRationalFraction Freq1, 
            LegacyRationalFraction Freq2,
            LegacyRationalFraction Freq3, 
            LegacyRationalFraction Freq4)
        {
            this._orderedFrequencies = new ArrayList();

            this._orderedFrequencies.Add(new Output(Freq1, 1));
            this._orderedFrequencies.Add(new Output(Freq2, 2));
            this._orderedFrequencies.Add(new Output(Freq3, 3));
            this._orderedFrequencies.Add(new Output(Freq4, 4));
            
            _multOutputs = new bool[4, 4];

            this.findRelations();
        }

        /// <summary>
        /// Uses the list as given without building the relation table. Every item must be an
        /// Output, because the indexer casts each one.
        /// </summary>
        public Si533xOutputFrequencies(ArrayList a)
        {
            this._orderedFrequencies = a;
        }
        #endregion

        #region accessors
        /// <summary>
        /// Positions are 0 to 3 after the four-value constructor, and each read casts the stored
        /// item to Output.
        /// </summary>
        public LegacyRationalFraction this[int i]
        {
            get { return ((Output)this._orderedFrequencies[i]).Frequency; }
        }
        #endregion

        #region private methods
        private void SortFrequencies()
        {
            for (int i = 0; i <= 3; i++)
            {
            }
        }
    
        private void findRelations()
        {
            // Every pair is checked, including i equal to j, so each positive output is marked as
            // a multiple of itself.
            for (int i = 0; i <= 3; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    // Entry [i,j] is true when output j is a whole multiple of output i; for
                    // example 100 and 300 give [0,1] true. An unused (zero) output i has no
                    // multiples.
                    _multOutputs[i, j] = (new LegacyRationalFraction(0) < this[i]) && LegacyRationalFraction.IsWhole(this[j] / this[i]);
                }
            }
        }

       public  class OutputListManager
        {
            private ArrayList list;

            public OutputListManager()
            {
                this.list = new ArrayList();
            }


            public void Add(Output o)
            {
                if (this.list.Count == 0)
                {
                    this.list.Add(o);
                }

               
            }
        }
        #endregion
    }
}
