using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PhoneShell;
using Xunit;

namespace CarRacing.Tests
{
    public class AppTest : PhoneTest
    {
        private readonly App app;

        public AppTest()
        {
            // Only constructing the phone matters: it creates the App, which the next line reads
            // back as Application.Current, and navigates to the start page.
            new Phone();
            app = (App)Application.Current;
        }

        [Fact]
        public void ContentLoadsTheGameAssetsForTheRegisteredGraphicsDevice()
        {
            Assert.Same(SharedGraphicsDeviceManager.Current.GraphicsDevice, app.Content.Load<Texture2D>("road").GraphicsDevice);
            Assert.NotNull(app.Content.Load<SpriteFont>("HudFont"));
            Assert.Throws<ContentLoadException>(() => app.Content.Load<Texture2D>("missing"));
        }

        [Fact]
        public void ServicesAreAddedFoundAndRemoved()
        {
            Assert.Same(SharedGraphicsDeviceManager.Current, app.Services.GetService(typeof(IGraphicsDeviceService)));
            app.Services.RemoveService(typeof(IGraphicsDeviceService));
            // A removed service does not come back as null: GetService is expected to throw
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => app.Services.GetService(typeof(IGraphicsDeviceService)));
            app.Services.AddService(typeof(object), "service");
            Assert.Equal("service", app.Services.GetService(typeof(object)));
        }

        [Fact]
        public void ServicesRefuseNullsAndServicesNotOfTheirType()
        {
            AppServiceProvider services = new AppServiceProvider();

            Assert.Equal("serviceType", Assert.Throws<ArgumentNullException>(() => services.AddService(null, "service")).ParamName);
            Assert.Equal("service", Assert.Throws<ArgumentNullException>(() => services.AddService(typeof(string), null)).ParamName);
            // Registering "service" under int fails because the string is not of the service type.
            Assert.Throws<ArgumentException>(() => services.AddService(typeof(int), "service"));
            Assert.Throws<ArgumentNullException>(() => services.GetService(null));
            Assert.Throws<ArgumentNullException>(() => services.RemoveService(null));
        }
    }
}
