using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("WELVINIA.Tests.WelnezaFirst", "WELVINIA.Tests")]

namespace WELVINIA.Tests
{
	/// <summary>
	/// Welneza's start reads its settings through ConfigurationManager. Under Mono, in the tests'
	/// AppDomain, those come back empty once System.Web.HttpRuntime has been touched (002's cache of
	/// connection.data, used by the database and engine tests), so Welneza's collection runs first.
	/// </summary>
	public class WelnezaFirst : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
		{
			return testCollections.OrderBy(c => c.DisplayName == "Welneza" ? 0 : 1);
		}
	}
}
