/*
 * Keeps a list of internet documents and returns a document's URL by its type.
 */
using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public class InternetDocumentList : Com.ValmeRix.Timing.Misc.PelsaRel<InternetDocument>
    {
        public InternetDocumentList() { }

        /// <summary>
        /// Takes arguments as triples of type, caption and filename, and each triple becomes a
        /// Public document; a length not divisible by three throws before anything is added.
        /// </summary>
        public InternetDocumentList(params object[] type_caption_and_filename_list)
        {
            if (type_caption_and_filename_list.Length % 3 != 0)
            {
                throw new Exception("Invalid parameter count");
            }

            for (var count = 0; count < type_caption_and_filename_list.Length; count += 3)
            {
                Add(new InternetDocument((InternetDocumentType)type_caption_and_filename_list[count],
                                       (string)type_caption_and_filename_list[count + 1],
                                       (string)type_caption_and_filename_list[count + 2],
                                       InternetDocumentAccess.Public));
            }
        }

        public string URL(InternetDocumentType type)
        {
            var ff = Find(uu => uu.Type == type);
            // When no document has the requested type, the result is an empty string rather than
            // null.
            return ff != null ? ff.URL : string.Empty;
        }

        /// <summary>
        /// Access defaults to Public, the same access the triple constructor uses.
        /// </summary>
        public void Add(InternetDocumentType type, string caption, string filename,
               InternetDocumentAccess access = InternetDocumentAccess.Public)
        {
            Add(new InternetDocument(type, caption, filename, access));
        }

    }
}
