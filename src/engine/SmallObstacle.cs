/*
 * A single barrier that starts above the screen in one of seven lanes, falls by the current game
 * speed each update, and stops once it passes y 500. Outer lanes drift outward slightly and the
 * sprite grows as it falls. Reset returns it to its lane's start and its initial scale, so
 * GamePage can recycle it from the pool.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CarRacing.engine
{
    public class SmallObstacle : Obstacle {
    
		private RoadPositionEnum roadPosition;
	
		public SmallObstacle(Texture2D defaultTexture, int width, int height, GameSettings settings, RoadPositionEnum roadPosition, bool returning  ) : base(defaultTexture,width,height,settings){
			
			this.roadPosition = roadPosition;
			SetInitialPosition();
			Returning = returning;
		}

        /// <summary>
        /// Lanes are 75 px apart from x 150 to 600, and every lane starts at y -100, above the
        /// visible area.
        /// </summary>
        private void SetInitialPosition()
        {
            switch (roadPosition)
            {
                case RoadPositionEnum.Left1:
                    Position = new Vector2(150f, -100f);
                    break;
                case RoadPositionEnum.Left2:
                    Position = new Vector2(225f, -100f);
                    break;
                case RoadPositionEnum.Left3:
                    Position = new Vector2(300f, -100f);
                    break;
                case RoadPositionEnum.Center:
                    Position = new Vector2(375f, -100f);
                    break;
                case RoadPositionEnum.Right1:
                    Position = new Vector2(450f, -100f);
                    break;
                case RoadPositionEnum.Right2:
                    Position = new Vector2(525f, -100f);
                    break;
                case RoadPositionEnum.Right3:
                    Position = new Vector2(600f, -100f);
                    break;
                default:
                    return;
            }
        }
	   public override void Move() {
          // Stopped obstacles keep their position until Reset.
          if (Stopped)
          {
              return;
          }


         // Left lanes drift 0.1 px left and right lanes 0.1 px right per update, while the centre
         // lane falls straight. For example, at speed 3, 100 updates take Y from -100 to 200 and
         // move a left-lane barrier 10 px left.
         switch(roadPosition){
		  	 case RoadPositionEnum.Left1:
		  	 case RoadPositionEnum.Left2:
		  	 case RoadPositionEnum.Left3:
		  	    Position = new Vector2(Position.X - 0.1f, Position.Y + Settings.Speed);
		  	 	 break;
		  	 case RoadPositionEnum.Center:
		  	     Position = new Vector2(Position.X, Position.Y + Settings.Speed);
		  	 	 break;
		  	 case RoadPositionEnum.Right1:
		  	 case RoadPositionEnum.Right2:
		  	 case RoadPositionEnum.Right3:
                Position = new Vector2(Position.X + 0.1f, Position.Y + Settings.Speed);
                
		  	 	 break;
		 }

         // Scale grows by 0.0006 per update, so 200 updates add 0.12.
         Scale += 0.0006f;

		 // Past y 500 the barrier is marked stopped; GamePage collects it on its next spawn
		 // interval.
		 if(Position.Y > 500){
            Stopped = true;
		 }
	}
	
	
	public override void Reset()
	{
	    base.Reset();
        SetInitialPosition();
	    Scale = initialScale;
	}
}
}
