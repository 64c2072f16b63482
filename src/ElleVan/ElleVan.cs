/*
 * Static helpers for the app's screens. ColourUtil parses #AARRGGBB strings and converts between
 * RGB and HSL, with hue, saturation and lightness all in 0..1 so that rgbToHsl output can be fed
 * straight back into hslToRgb. TiltEffectUtil builds press and release storyboards for an element
 * and starts them from that element's own input events. DebugUtil writes values and exception
 * details to the debug output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ElleVan{
	public class ColourUtil{
	
		
		public static SolidColorBrush getPhoneAccentBrush(){
			return (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
		}
		
		
		/// <summary>
		/// Reads four hex byte pairs as alpha, red, green and blue. A leading # is dropped by
		/// taking the next eight characters, so all eight digits must be present or Substring
		/// throws. Example: "#80FF0000" gives A=128, R=255, G=0, B=0.
		/// </summary>
		public static Color hexStringToColor(string str){
			byte cr=0,cg=0,cb=0,ca=0;

			if(str.StartsWith("#")){
				str = str.Substring(1,8);	
			}
			
			ca = Convert.ToByte(int.Parse(str.Substring(0,2), System.Globalization.NumberStyles.HexNumber));
			cr = Convert.ToByte(int.Parse(str.Substring(2,2), System.Globalization.NumberStyles.HexNumber));
			cg = Convert.ToByte(int.Parse(str.Substring(4,2), System.Globalization.NumberStyles.HexNumber));
			cb = Convert.ToByte(int.Parse(str.Substring(6,2), System.Globalization.NumberStyles.HexNumber));
			
				return Color.FromArgb(ca,cr,cg,cb);
		}
		
		
		
		
		
		
		/// <summary>
		/// Expects h, sl and l in 0..1. v is the brightest channel and m the dimmest; the hue picks
		/// one of six sextants, and fract slides the middle channel between them. Example: h=0,
		/// sl=1, l=0.5 gives v=1, m=0 and sextant 0, so r=1, g=0, b=0.
		/// </summary>
		public static Color hslToRgb(double h, double sl, double l){
			double v;
			double r,g,b;
			
			 r = l;
			 g = l;
			 b = l;
			 
		v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);
	// When l is 0, v is 0 and every channel keeps l, giving black; when sl is 0, m equals v and
	// the result is the gray l.
	if (v > 0){
		double m;
		double sv;
		int sextant;
		double fract, vsf, mid1, mid2;

		  m = l + l - v;
		  sv = (v - m ) / v;
		  h *= 6.0;
		  sextant = (int)h;
		  fract = h - sextant;
		  // An h of exactly 1 gives sextant 6, which wraps to 0, so a hue of 1 is treated like 0.
		  if (sextant == 6) sextant = 0;
		  vsf = v * sv * fract;
		  mid1 = m + vsf;
		  mid2 = v - vsf;

		  switch (sextant)
		  {
			case 0:
			  r = v;
			  g = mid1;
			  b = m;
			  break;
			case 1:
			  r = mid2;
			  g = v;
			  b = m;
			  break;
			case 2:
			  r = m;
			  g = v;
			  b = mid1;
			  break;
			case 3:
			  r = m;
			  g = mid2;
			  b = v;
			  break;
			case 4:
			  r = mid1;
			  g = m;
			  b = v;
			  break;
			case 5:
			  r = v;
			  g = m;
			  b = mid2;
			  break;
		  }
		}
		 // Starting from Colors.Black leaves alpha at 255, so the result is always opaque;
		 // Math.Min caps values above 1 before rounding to a byte.
		 var rgb = Colors.Black;
		  rgb.R = (byte)Math.Round(Math.Min(r * 255.0, 255.0));
		  rgb.G = (byte)Math.Round(Math.Min(g * 255.0, 255.0));
		  rgb.B = (byte)Math.Round(Math.Min(b * 255.0, 255.0));
		return rgb;
		}
		
		
		
		
		
		
		 /// <summary>
		 /// Inverse of hslToRgb; alpha is ignored. Black returns all zeros, and grays return with h
		 /// and s at 0. Example: pure red gives v=1, m=0, l=0.5 and s=1, and since red is max and
		 /// green min, h=(5+b2)/6 with b2=1, so h=1.
		 /// </summary>
		 public static void rgbToHsl(Color rgb, out double h, out double s, out double l){
			 
			double r = rgb.R / 255.0;
		  double g = rgb.G / 255.0;
		  double b = rgb.B / 255.0;

		  double v;
		  double m;
		  double vm;
		  double r2, g2, b2;

		  h = 0; // default to black
		  s = 0;
		  l = 0;
		  v = Math.Max(r, g);
		  v = Math.Max(v, b);
		  m = Math.Min(r, g);
		  m = Math.Min(m, b);
		  l = (m + v) / 2.0;
		  if (l <= 0.0) 
		  {
			return;
		  }
		  vm = v - m;
		  s = vm;
		  if (s > 0.0)
		  {
			s /= (l <= 0.5) ? (v + m ) : (2.0 - v - m) ;
		  }
		  else
		  {
			return;
		  }
		  r2 = (v - r) / vm;
		  g2 = (v - g) / vm;
		  b2 = (v - b) / vm;
		  if (r == v)
		  {
			h = (g == m ? 5.0 + b2 : 1.0 - g2);
		  }
		  else if (g == v)
		  {
			h = (b == m ? 1.0 + r2 : 3.0 - b2);
		  }
		  else
		  {
			h = (r == m ? 3.0 + g2 : 5.0 - r2);
		  }
		  h /= 6.0;
		 }
	}



	
	
	
	
	public static class TiltEffectUtil{
		
		/// <summary>
		/// Uses an X tilt of 5 and a Y tilt of 15 degrees.
		/// </summary>
		public static void applyTiltEffect(this UIElement ui){
			TiltEffectUtil.applyTiltEffect(ui,5.0,15.0);		}
		
		
		/// <summary>
		/// Replaces the element's Projection with a new PlaneProjection, which the property paths
		/// animate. Pressing tilts it over 50 ms to RotationX=xStrength and RotationY=-yStrength,
		/// and ManipulationCompleted tilts both back to 0. Each call adds another pair of handlers.
		/// </summary>
		public static void applyTiltEffect(UIElement ui,double xStrength, double yStrength){
			
			
			var pressedSB = new Storyboard();

			DoubleAnimation rotYAn = new DoubleAnimation();
			rotYAn.From = 0;
			rotYAn.To = -yStrength;
			rotYAn.Duration = new TimeSpan(0, 0, 0, 0, 50);

			Storyboard.SetTarget(rotYAn, ui);
			Storyboard.SetTargetProperty(rotYAn, new PropertyPath("(UIElement.Projection).(PlaneProjection.RotationY)"));

			pressedSB.Children.Add(rotYAn);


			DoubleAnimation rotXAn = new DoubleAnimation();
			rotXAn.From = 0;
			rotXAn.To = xStrength;
			rotXAn.Duration = new TimeSpan(0, 0, 0, 0, 50);

			Storyboard.SetTarget(rotXAn, ui);
			Storyboard.SetTargetProperty(rotXAn, new PropertyPath("(UIElement.Projection).(PlaneProjection.RotationX)"));

			pressedSB.Children.Add(rotXAn);




			var unpressedSB = new Storyboard();

			DoubleAnimation rotYAn2 = new DoubleAnimation();
			rotYAn2.From = -yStrength;
			rotYAn2.To = 0;
			rotYAn2.Duration = new TimeSpan(0, 0, 0, 0, 50);

			Storyboard.SetTarget(rotYAn2, ui);
			Storyboard.SetTargetProperty(rotYAn2, new PropertyPath("(UIElement.Projection).(PlaneProjection.RotationY)"));

			unpressedSB.Children.Add(rotYAn2);


			DoubleAnimation rotXAn2 = new DoubleAnimation();
			rotXAn2.From = xStrength;
			rotXAn2.To = 0;
			rotXAn2.Duration = new TimeSpan(0, 0, 0, 0, 50);

			Storyboard.SetTarget(rotXAn2, ui);
			Storyboard.SetTargetProperty(rotXAn2, new PropertyPath("(UIElement.Projection).(PlaneProjection.RotationX)"));

			unpressedSB.Children.Add(rotXAn2);
			
			
			ui.Projection = new PlaneProjection();

			ui.MouseLeftButtonDown += (s,e) =>{
				pressedSB.Begin();
            };
           
       		ui.ManipulationCompleted += (s, e) =>
            {
				unpressedSB.Begin();
            };
		}
		
		
		/// <summary>
		/// Same press and release pattern, but it lifts the element 4 pixels through a new
		/// TranslateTransform that replaces any existing RenderTransform.
		/// </summary>
		public static void applyAppBarMenuItemTiltEffect(UIElement ui){
			
			var pressedSB = new Storyboard();

			DoubleAnimation rotYAn = new DoubleAnimation();
			rotYAn.From = 0;
			rotYAn.To = -4;
			rotYAn.Duration = new TimeSpan(0, 0, 0, 0, 50);

			Storyboard.SetTarget(rotYAn, ui);
			Storyboard.SetTargetProperty(rotYAn, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
			
			pressedSB.Children.Add(rotYAn);
			
			var unpressedSB = new Storyboard();

			DoubleAnimation rotYAn2 = new DoubleAnimation();
			rotYAn2.From = -4;
			rotYAn2.To = 0;
			rotYAn2.Duration = new TimeSpan(0, 0, 0, 0, 50);

			Storyboard.SetTarget(rotYAn2, ui);
			Storyboard.SetTargetProperty(rotYAn2, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));

			unpressedSB.Children.Add(rotYAn2);
			
			ui.RenderTransform = new TranslateTransform();

			ui.MouseLeftButtonDown += (s,e) =>{
				pressedSB.Begin();
            };
           
       		ui.ManipulationCompleted += (s, e) =>
            {
				unpressedSB.Begin();
            };
		}
	}
	
	
	
	
	
	
	
	public class DebugUtil
    {
        private static StringBuilder stringBuilder = new StringBuilder();


        /// <summary>
        /// Lists of strings and string arrays are written one item per line; anything else is
        /// written through ToString.
        /// </summary>
        public static void console(object obj)
        {
            if (obj is List<string>)
            {
                foreach (var str in (obj as List<string>))
                {
                    System.Diagnostics.Debug.WriteLine(str);
                }
            }
            else if (obj is String[])
            {
                foreach (string str in (obj as string[]))
                {
                    System.Diagnostics.Debug.WriteLine(str);
                }
            }
            else
            {
                System.Diagnostics.Debug.WriteLine(obj.ToString());
            }
        }



        public static void console(params object[] objList)
        {
            // A string array binds here rather than to console(object); it is written the same way.
            if (objList is string[]) console((object)objList);
            else System.Diagnostics.Debug.WriteLine(string.Concat(objList));
        }

        /// <summary>
        /// Recurses through InnerException, so the chain appears outermost first, with each block
        /// opening on a separator line and holding the message, then the stack trace.
        /// </summary>
        public static string getErrorDump(Exception e)
        {
            var str = "\n\n------------\n" + e.Message + "\n" + e.StackTrace;
            if (e.InnerException != null)
            {

                str += getErrorDump(e.InnerException);



            }
            return str;
        }
        /// <summary>
        /// Frames are written as ReflectedType::Method in StackTrace order with nothing between
        /// them. Methods named LogStack are skipped, and a frame with no reflected type gives an
        /// empty type name.
        /// </summary>
        public static string getStackTrace(Exception e)
        {
            StringBuilder sb = new StringBuilder(256);

            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(e);
            foreach (System.Diagnostics.StackFrame sf in st.GetFrames())
            {
                System.Reflection.MethodBase mb = sf.GetMethod();

                if (!mb.Name.Equals("LogStack"))
                {
                    sb.Append(string.Format("{0}::{1}", (mb.ReflectedType != null) ? mb.ReflectedType.Name : string.Empty, mb.Name));
                }
            }
            return sb.ToString();
        }
    }
}
