// Stands in for Prime31's delegate extension `fire`: calls the handler if anyone is subscribed,
// so an event with no listeners can be fired safely.
using System;

namespace Prime31
{
	public static class ActionExtensions
	{
		public static void fire(this Action handler)
		{
			if (handler != null)
				handler();
		}
	}
}
