/*
 * Holds four output frequencies, indexed 0 to 3, each wrapped in an Output with a location and a
 * rank of -1. The four-frequency constructor also fills a 4×4 table from pairwise frequency
 * ratios. The ArrayList constructor stores the list as given and leaves that table unallocated.
 */
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5338OutputFrequencies
    {
        public const int NUM_OF_OUT_CLKS = 4;
        ArrayList m_digitalValues;
        bool[,] m_isCommonMultiple;
        public Si5338OutputFrequencies(
            RationalFraction Freq1,
            RationalFraction Freq2,
            RationalFraction Freq3,
            RationalFraction Freq4)
        {
            m_digitalValues = new ArrayList();
            m_digitalValues.Add(new Output(Freq1, 1));
            m_digitalValues.Add(new Output(Freq2, 1));
            m_digitalValues.Add(new Output(Freq3, 3));
            m_digitalValues.Add(new Output(Freq4, 4));

            m_isCommonMultiple = new bool[Si5338OutputFrequencies.NUM_OF_OUT_CLKS, Si5338OutputFrequencies.NUM_OF_OUT_CLKS];
            calcCommMult();
        }
        public Si5338OutputFrequencies(ArrayList a)
        {
            m_digitalValues = a;
        }

        private void SortByLocation()
        {
            for (int m = 0; m <= Si5338OutputFrequencies.NUM_OF_OUT_CLKS - 1; m++)
            {
            }
        }

        private void calcCommMult()
        {
            for (int m = 0; m <= Si5338OutputFrequencies.NUM_OF_OUT_CLKS - 1; m++)
            {
                for (int n = 0; n <= Si5338OutputFrequencies.NUM_OF_OUT_CLKS - 1; n++)
                {
                    // Entry [m,n] holds RationalFraction.IsWhole of frequency n over frequency m.
                    // For frequencies 100 and 200, [0,1] tests 2 and [1,0] tests 0.5.
                    this.m_isCommonMultiple[m,n] = RationalFraction.IsWhole(this[n] / this[m]);
                }
            }
        }

        /// <summary>
        /// Casts each stored item to Output, so a list passed to the ArrayList constructor must
        /// hold Output objects.
        /// </summary>
        public RationalFraction this[int i]
        {
            get { return ((Output)m_digitalValues[i]).Frequency; }
        }

        public class OutputListManager
        {

            ArrayList m_list;

            public OutputListManager()
            {
                m_list = new ArrayList();
            }
            /// <summary>
            /// Stores the output only while the list is empty, so at most one item is kept.
            /// </summary>
            public void Add(Si5338OutputFrequencies.Output o)
            {
                if (m_list.Count == 0)
                {
                    m_list.Add(o);
                }
            }
        }

        /// <summary>
        /// Pairs a frequency with a location and a rank; the rank starts at -1 and can change only
        /// through the public field.
        /// </summary>
        public class Output
        {
            public RationalFraction _frequency;
            public int _rank;
            public int _location;

            public Output(RationalFraction Frequency, int Location)
            {
                this._frequency = Frequency;
                this._location = Location;
                this._rank = -1;
            }

            public RationalFraction Frequency
            {
                get { return this._frequency; }
            }

            public int Rank
            {
                get { return this._rank; }
            }

            public int Location
            {
                get { return this._location; }
            }
        }
    }

}
