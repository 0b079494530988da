namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class TridiagonalMatrix
    {
        /// <summary>
        /// Lower[i] sits at (i, i-1) and Upper[i] at (i, i+1), so Lower[0] and the last Upper entry
        /// lie outside the matrix.
        /// </summary>
        public double[] Lower;
        public double[] Diagonal;
        public double[] Upper;

        public TridiagonalMatrix(int size)
        {
            this.Lower = new double[size];
            this.Diagonal = new double[size];
            this.Upper = new double[size];
        }

        /// <summary>
        /// Solves A·x = rightSide by forward elimination and back substitution, without pivoting. A
        /// zero pivot gives infinity or NaN rather than an exception, and size 0 fails on the first
        /// index. Example: Diagonal {2,2}, Upper[0] = 1, Lower[1] = 1 and right side {3,3} give
        /// {1,1}.
        /// </summary>
        public double[] Solve(IList<double> rightSide)
        {
            int count = this.Size;
            if (rightSide.Count != count)
            {
                throw new ArgumentException(UPL.ZZ(3776));
            }
            double[] numArray = new double[count];
            numArray[0] = this.Upper[0] / this.Diagonal[0];
            for (int i = 1; i < count; i++)
            {
                // Modified upper coefficients; the last entry is computed but never read.
                numArray[i] = this.Upper[i] / (this.Diagonal[i] - (numArray[i - 1] * this.Lower[i]));
            }
            double[] numArray2 = new double[count];
            numArray2[0] = rightSide[0] / this.Diagonal[0];
            for (int j = 1; j < count; j++)
            {
                numArray2[j] = (rightSide[j] - (numArray2[j - 1] * this.Lower[j])) / (this.Diagonal[j] - (numArray[j - 1] * this.Lower[j]));
            }
            double[] numArray3 = new double[count];
            numArray3[count - 1] = numArray2[count - 1];
            // Back substitution runs from the last row upward, because each x[k] needs x[k+1].
            for (int k = count - 2; k >= 0; k--)
            {
                numArray3[k] = numArray2[k] - (numArray[k] * numArray3[k + 1]);
            }
            return numArray3;
        }

        public int Size =>
            ((this.Lower == null) ? 0 : this.Lower.Length);

        public double this[int row, int column]
        {
            get
            {
                // Entries off the three bands read as zero, but writing to them throws.
                int num = row - column;
                if (num == 0)
                {
                    return this.Diagonal[row];
                }
                if (num == -1)
                {
                    return this.Upper[row];
                }
                if (num == 1)
                {
                    return this.Lower[row];
                }
                return 0.0;
            }
            set
            {
                int num = row - column;
                if (num == 0)
                {
                    this.Diagonal[row] = value;
                }
                else if (num == -1)
                {
                    this.Upper[row] = value;
                }
                else
                {
                    if (num != 1)
                    {
                        throw new ArgumentException(UPL.ZZ(3642));
                    }
                    this.Lower[row] = value;
                }
            }
        }

        /// <summary>
        /// Prints the full square matrix, zeros included, one row per line.
        /// </summary>
        public string Format(string numberFormat = "", string indent = "")
        {
            if (this.Size > 0)
            {
                StringBuilder builder = new StringBuilder();
                string format = UPL.ZZ(3745) + numberFormat + UPL.ZZ(3352);
                for (int i = 0; i < this.Size; i++)
                {
                    builder.Append(indent);
                    for (int j = 0; j < this.Size; j++)
                    {
                        builder.AppendFormat(format, this[i, j]);
                        if (j < (this.Size - 1))
                        {
                            builder.Append(UPL.ZZ(3750));
                        }
                    }
                    builder.AppendLine();
                }
                return builder.ToString();
            }
            return (indent + UPL.ZZ(3755));
        }
    }
}
