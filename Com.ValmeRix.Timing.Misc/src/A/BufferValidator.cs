/*
 * Checks a byte buffer against the length and numeric limits held in a KLL, and returns a
 * ValidationResult instead of throwing. Text input is first converted to bytes and then goes
 * through the same byte checks. Length limits are tested before the numeric value, and the first
 * check that fails ends validation with its message.
 */
using System;

namespace A {
    public class BufferValidator {
        private KLL ranges;
        public BufferValidator(KLL ranges = null) {
            this.Ranges = ranges;
        }
        public KLL Ranges {
            get {
                return this.ranges;
            }
            set {
                this.ranges = value;
            }
        }
        /// <summary>
        /// Converts the text with VXK.FF and validates the result. Any exception, whether from the
        /// conversion or from the checks, becomes a failed result that carries the exception
        /// message.
        /// </summary>
        public ValidationResult Validate(string text) {
            ValidationResult result = new ValidationResult();
            try {
                result = this.Validate(VXK.FF(text, true, false));
            } catch (Exception ex) {
                result = ValidationResult.Fail(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Ranges must be set before this runs, because its limits are read without a null check. A
        /// null buffer is measured as zero bytes.
        /// </summary>
        public ValidationResult Validate(byte[] buffer) {
            int num = 0;
            if (buffer != null) {
                num = buffer.Length;
            }
            // When both byte limits are set, they form one range. For example, Min 2 and Max 4
            // reject a 5-byte buffer here, and equal limits get the exact-length message.
            if ((this.Ranges.Min_Num_Bytes != 0) && (this.Ranges.Max_Num_Bytes != 0)) {
                if ((num < this.Ranges.Min_Num_Bytes) || (num > this.Ranges.Max_Num_Bytes)) {
                    string message = "";
                    if (this.Ranges.Min_Num_Bytes == this.Ranges.Max_Num_Bytes) {
                        message = IIL.ZZ(28717) + HYL.JZ(this.Ranges.Min_Num_Bytes, IIL.ZZ(8700), true);
                    } else {
                        message = IIL.ZZ(28748) + HYL.JZ(this.Ranges.Min_Num_Bytes, IIL.ZZ(8700), true) + IIL.ZZ(24073) + HYL.JZ(this.Ranges.Max_Num_Bytes, IIL.ZZ(8700), true);
                    }
                    return ValidationResult.Fail(message);
                }
            }
            // A short buffer reaches this check only when Max_Num_Bytes is zero, because a set
            // pair was already checked above. A zero limit means no limit.
            if ((this.Ranges.Min_Num_Bytes != 0) && (num < this.Ranges.Min_Num_Bytes)) {
                return ValidationResult.Fail(IIL.ZZ(28795) + HYL.JZ(this.Ranges.Min_Num_Bytes, IIL.ZZ(8700), true));
            }
            if ((this.Ranges.Max_Num_Bytes != 0) && (num > this.Ranges.Max_Num_Bytes)) {
                return ValidationResult.Fail(IIL.ZZ(28844) + HYL.JZ(this.Ranges.Max_Num_Bytes, IIL.ZZ(8700), true));
            }
            // Numeric limits treat the whole buffer as one unsigned value read by VXK.JZ. A buffer
            // longer than 8 bytes cannot be compared, so it fails.
            if ((this.Ranges.Minimum != 0UL) || (this.Ranges.Maximum != 0UL)) {
                if (num > 8) {
                    return ValidationResult.Fail(IIL.ZZ(28901));
                }
                ulong value = VXK.JZ(buffer);
                // A zero Maximum leaves the value unbounded above, as a zero byte limit does.
                if (((this.Ranges.Maximum != 0UL) && (value > this.Ranges.Maximum)) || (value < this.Ranges.Minimum)) {
                    return ValidationResult.Fail(IIL.ZZ(28972) + this.Ranges.Minimum.ToString() + IIL.ZZ(24073) + this.Ranges.Maximum.ToString());
                }
            }
            return ValidationResult.Ok(buffer);
        }

        /// <summary>
        /// Success is false by default. Fail fills only Message, and Ok fills only Data.
        /// </summary>
        public class ValidationResult {
            public bool Success;
            public string Message;
            public byte[] Data;
            public ValidationResult() {
            }
            public static BufferValidator.ValidationResult Fail(string message) {
                return new BufferValidator.ValidationResult {
                    Success = false,
                    Message = message
                };
            }
            public static BufferValidator.ValidationResult Ok(byte[] data) {
                return new BufferValidator.ValidationResult {
                    Success = true,
                    Data = data
                };
            }
        }
    }
}
