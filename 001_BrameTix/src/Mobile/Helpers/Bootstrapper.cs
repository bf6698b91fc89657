/*
 * Builds an Autofac container from one assembly's types and keeps it in Container. Run must be
 * called before Container is read. Afterwards, dependency lookups for types the container lacks
 * get null.
 */
using System.Reflection;
using Autofac;
using BrameTix.Mobile.Models;
using Xamarin.Forms.Internals;

namespace BrameTix.Mobile.Helpers
{
	public static class Bootstrapper
	{
		public static IContainer Container { get; private set; }

		public static void Run(Assembly asm)
		{
			Container = Configure(asm).Build();
			// DependencyService.Resolve asks the container first.
			DependencyResolver.ResolveUsing(type => Container.IsRegistered(type) ? Container.Resolve(type) : null);
		}

		private static ContainerBuilder Configure(Assembly asm)
		{
			var builder = new ContainerBuilder();

			// Classes whose name ends in "Service" resolve only through their interfaces, one
			// instance per lifetime scope.
			builder
				.RegisterAssemblyTypes(asm)
				.Where(t => t.Name.EndsWith("Service"))
				.AsImplementedInterfaces()
				.InstancePerLifetimeScope();

			// Repository classes register as themselves, with a new instance on every resolve.
			builder
				.RegisterAssemblyTypes(asm)
				.Where(t => t.Name.EndsWith("Repository"))
				.InstancePerDependency();

			builder
				.RegisterType<UserContext>()
				.SingleInstance();

			builder
				.RegisterType<Navigator>()
				.SingleInstance();

			return builder;
		}
	}
}
