// Stand-in for the PagedList package, which no registry here serves: it holds only the
// ToPagedList call that the repositories make.
using System.Collections.Generic;
using System.Linq;

namespace PagedList
{
    /// <summary>
    /// Pages an ordered query.
    /// </summary>
    public static class PagedListExtensions
    {
        /// <summary>
        /// Runs the query for one page, numbered from 1, so the rows are loaded while the caller's
        /// context is still open.
        /// </summary>
        public static List<T> ToPagedList<T>(this IQueryable<T> superset, int pageNumber, int pageSize)
        {
            return superset.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
        }
    }
}
