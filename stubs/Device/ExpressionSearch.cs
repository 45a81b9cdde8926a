// Stand-in for a phone platform's expression search, which RelativeLayout's constraints use to
// find the views that a constraint expression reads (e.g. parentLayout in
// () => new Rectangle(0, 0, parentLayout.Width, 0)).
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
	class PhoneExpressionSearch : ExpressionVisitor, IExpressionSearch
	{
		readonly List<object> found = new List<object>();

		public List<T> FindObjects<T>(Expression expression) where T : class
		{
			var search = new PhoneExpressionSearch();
			search.Visit(expression);
			var result = new List<T>();
			foreach (var value in search.found)
				if (value is T t && !result.Contains(t))
					result.Add(t);
			return result;
		}

		/// <summary>A field or property read from a captured value is evaluated and kept.</summary>
		protected override Expression VisitMember(MemberExpression node)
		{
			var constant = node.Expression as ConstantExpression;
			if (constant != null || node.Expression == null)
			{
				object target = constant?.Value;
				var field = node.Member as FieldInfo;
				var property = node.Member as PropertyInfo;
				object value = field != null ? field.GetValue(target) : property?.GetValue(target);
				if (value != null)
					found.Add(value);
				return node;
			}
			return base.VisitMember(node);
		}
	}
}
