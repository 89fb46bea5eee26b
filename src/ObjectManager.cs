using BrickIt.Actors;
using BrickIt.Model;

using Microsoft.Xna.Framework;

/// <summary>
/// Fixed pools of 20 balls, 4 items, 3 diamonds and 20 shots; nothing is allocated during play.
/// </summary>
public static class ObjectManager {
    private static Ball[] _balls;
    private static Item[] _items;
    private static Diamond[] _diamonds;
    private static ShootFire[] _fires;
	
    /// <summary>
    /// Must run before any Get or Add call, since the arrays are null until then; calling it again
    /// replaces every pooled object.
    /// </summary>
    public static void Initialize() {
        _balls = new Ball[20];
		
        for (int i = 0; i < _balls.Length; i++) {
            Ball ball = new Ball();
            ball.Enabled = false;
            ball.Launched = false;
            _balls[i] = ball;
        }
        
        _items = new Item[4];
		
        for (int i = 0; i < _items.Length; i++) {
            _items[i] = new Item();
        }
        
        _diamonds = new Diamond[3];
		
        for (int i = 0; i < _diamonds.Length; i++) {
            _diamonds[i] = new Diamond();
        }
        
        _fires = new ShootFire[20];
		
        for (int i = 0; i < _fires.Length; i++) {
            _fires[i] = new ShootFire();
        }
	}

	/// <summary>
	/// Returns the live pool array, disabled slots included.
	/// </summary>
	public static ShootFire[] GetFires() {
		return _fires;
	}
	
	public static Diamond[] GetDiamonds() {
		return _diamonds;
	}
	public static Item[] GetItems() {
		return _items;
	}

	public static Ball[] GetBalls() {
		return _balls;
	}
	
	public static Ball AddBall() {
        foreach (Ball ball in _balls) {
            // A ball is free only when it is neither enabled nor launched.
            if (!ball.Enabled && !ball.Launched) {
                ball.Enabled = true;
                ball.SetState(State.Solid);
				return ball;
            }
        }
        // Returns null when all 20 balls are in use; each Add method returns null the same way
        // when its pool is exhausted.
        return null;
    }
		
	public static Item AddItem( Vector2 location, int itemType, float dropSpeed ) {
		foreach( Item item in _items ) {	
			if( !item.Enabled ) {
				item.Enabled = true;
				item.SetItem(location, itemType, dropSpeed);
				return item;
            }
		}		
		return null;
	}
	
	public static Diamond AddDiamond( Vector2 location, int type, float dropSpeed ) {
		foreach( Diamond diamond in _diamonds ) {	
			if( !diamond.Enabled ) {
				diamond.Enabled = true;
				diamond.SetDiamond(location, type, dropSpeed);
				return diamond;
            }
		}		
		return null;
	}
	
	public static ShootFire AddFire( Vector2 location, float dropSpeed ) {
		foreach( ShootFire fire in _fires ) {	
			if( !fire.Enabled ) {
				fire.Enabled = true;
				fire.SetShootFire(location, dropSpeed);
				return fire;
            }
		}		
		return null;
	}
}
