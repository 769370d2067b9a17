// The server stand-in's company files: SQL text per company and year, built into .sqlite files and zipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using SQLite;

namespace SolriTor.Server
{
    /// <summary>
    /// Each data folder's company files, as the accounting program uploads them: SQL text per
    /// company and year (fasYY_Name.sql, CommonOrder.sql) that is turned into .sqlite files and
    /// served as one flat zip.
    /// </summary>
    public class CompanyFiles
    {
        readonly string root;
        readonly string served = Directory.CreateTempSubdirectory("solritor-served").FullName;
        readonly HashSet<string> deleted = new HashSet<string>();

        public CompanyFiles(string root) => this.root = root;

        string Folder(string clientId, string folder) => Path.Combine(root, clientId, folder);

        /// <summary>The folder's .sql files left after deletions.</summary>
        IEnumerable<string> Sources(string clientId, string folder) =>
            Directory.Exists(Folder(clientId, folder))
                ? Directory.GetFiles(Folder(clientId, folder), "*.sql").Where(f => !deleted.Contains(f)).OrderBy(f => f)
                : Enumerable.Empty<string>();

        /// <summary>The company's name in a file name: "fas26_Name (X).sql" gives "Name (X)".</summary>
        public static string CompanyOf(string file) => Path.GetFileNameWithoutExtension(file) is var name && name.StartsWith("fas") && name.Length > 6 ? name.Substring(6) : null;

        /// <summary>
        /// Builds the zip of the folder's companies (only those listed, when a list is given) and
        /// returns its path under the served folder, relative to it.
        /// </summary>
        public string Zip(string clientId, string folder, ICollection<string> companies = null, string name = null)
        {
            var build = Directory.CreateTempSubdirectory("solritor-build").FullName;
            foreach (var sql in Sources(clientId, folder).Where(f => CompanyOf(f) == null || companies == null || companies.Contains(CompanyOf(f))))
                Build(sql, Path.Combine(build, Path.GetFileNameWithoutExtension(sql) + ".sqlite"));
            var relative = Path.Combine(clientId, (name ?? folder) + ".zip");
            var zip = Path.Combine(served, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            File.Delete(zip);
            ZipFile.CreateFromDirectory(build, zip);
            Directory.Delete(build, true);
            return relative.Replace(Path.DirectorySeparatorChar, '/');
        }

        public string ServedFile(string relative)
        {
            var path = Path.GetFullPath(Path.Combine(served, relative));
            return path.StartsWith(served + Path.DirectorySeparatorChar) && File.Exists(path) ? path : null;
        }

        /// <summary>When the folder's company data was last uploaded, or null when it has none.</summary>
        public DateTime? LastUpload(string clientId, string folder) =>
            Sources(clientId, folder).Select(File.GetLastWriteTime).DefaultIfEmpty().Max() is var last && last > DateTime.MinValue ? last : (DateTime?)null;

        /// <summary>Deletes a company (all its years) from the folder; false when it has none.</summary>
        public bool Delete(string clientId, string folder, string company)
        {
            var files = Sources(clientId, folder).Where(f => CompanyOf(f) == company).ToList();
            deleted.UnionWith(files);
            return files.Count > 0;
        }

        void Build(string sqlFile, string target)
        {
            using (var db = new SQLiteConnection(target))
            {
                foreach (var sql in new[] { Path.Combine(root, "schema.sql"), sqlFile })
                    if (SQLitePCL.raw.sqlite3_exec(db.Handle, File.ReadAllText(sql), out var error) != SQLitePCL.raw.SQLITE_OK)
                        throw new InvalidDataException($"{Path.GetFileName(sql)}: {error}");
            }
        }
    }
}
