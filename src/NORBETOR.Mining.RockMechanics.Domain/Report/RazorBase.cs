using System.IO;
using System.Text;

namespace NORBETOR.Mining.RockMechanics.Domain.Report
{
    /// <summary>
    /// Base of a preprocessed Razor template: Execute writes the page into a buffer that
    /// GenerateString returns. Nothing is HTML-encoded, since the template writes styles, scripts
    /// and whole attributes through Write.
    /// </summary>
    public abstract class RazorBase<T>
    {
        private readonly StringBuilder _output = new StringBuilder();

        public T Model { get; set; }

        public abstract void Execute();

        public void WriteLiteral(string text)
        {
            _output.Append(text);
        }

        public void Write(object value)
        {
            _output.Append(value?.ToString());
        }

        /// <summary>
        /// Text of a manifest resource of this library, such as a style sheet or script the page
        /// carries inline.
        /// </summary>
        public string LoadEmbeddedResource(string name)
        {
            using (var stream = typeof(RazorBase<T>).Assembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public string GenerateString()
        {
            _output.Clear();
            Execute();
            return _output.ToString();
        }
    }
}
