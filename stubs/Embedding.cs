// Replacement for the packing library OfficeEmbeddingTools, which can't be had here: it keeps the
// viewer's model files as parts of the .docx/.pptx package on disk, through System.IO.Packaging.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Reflection;

namespace OfficeEmbeddingTools
{
    public class Embedding
    {
        /// <summary>
        /// Stores the source file's bytes as the part folder/firstName.lastName.
        /// </summary>
        public void EmbedFile(string packagePath, string folder, string firstName, string lastName, string sourceFile)
        {
            // The source is opened first, so a missing file leaves the package as it was.
            using (Stream source = File.OpenRead(sourceFile))
            using (Package package = Package.Open(packagePath, FileMode.Open))
            {
                Uri partUri = new Uri(folder + "/" + firstName + "." + lastName, UriKind.Relative);
                using (Stream target = package.CreatePart(partUri, "application/octet-stream").GetStream())
                {
                    source.CopyTo(target);
                }
            }
        }

        /// <summary>
        /// Deletes each part directly in the folder whose name without extension is not in names.
        /// </summary>
        public void RemoveUnusedFiles(string packagePath, string folder, ICollection<string> names)
        {
            using (Package package = Package.Open(packagePath, FileMode.Open))
            {
                List<Uri> unused = new List<Uri>();
                foreach (PackagePart part in package.GetParts())
                {
                    string partName = part.Uri.OriginalString;
                    if (string.Equals(partName.Substring(0, partName.LastIndexOf('/')), folder, StringComparison.OrdinalIgnoreCase)
                        && !names.Contains(Path.GetFileNameWithoutExtension(partName)))
                    {
                        unused.Add(part.Uri);
                    }
                }
                foreach (Uri partUri in unused)
                {
                    package.DeletePart(partUri);
                }
            }
        }

        /// <summary>
        /// Writes one line per part of the package, its URI and size, to standard output.
        /// </summary>
        public void LogEmbeddedFiles(string packagePath)
        {
            using (Package package = Package.Open(packagePath, FileMode.Open, FileAccess.Read))
            {
                foreach (PackagePart part in package.GetParts())
                {
                    using (Stream stream = part.GetStream())
                    {
                        Console.WriteLine("{0} {1}", part.Uri, stream.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Packaging keeps large parts in isolated storage: opening the store for the assembly here
        /// fails early, with the framework's IsolatedStorageException, where it cannot be had.
        /// </summary>
        public void VerifySecurityEvidenceForIsolatedStorage(Assembly assembly)
        {
            IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly,
                assembly.Evidence, null, assembly.Evidence, null).Close();
        }
    }
}
