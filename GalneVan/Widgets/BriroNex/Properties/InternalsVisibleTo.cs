using System.Runtime.CompilerServices;

// The tests drive the widgets' internal helpers (CommonMethods, ViewPresenter) as their host would.
[assembly: InternalsVisibleTo("Security.Tests")]
