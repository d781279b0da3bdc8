using System.Collections.Generic;

namespace ZalraTro
{
    public class BELNONORDirectXRES
    {
        // A dictionary holding all the sprites in the RES
        private System.Collections.Generic.Dictionary<string, BELNONORDirectXSprite> _sprites = new System.Collections.Generic.Dictionary<string, BELNONORDirectXSprite>();

        public BELNONORDirectXSprite GetSprite(string name)
        {
            // Throws KeyNotFoundException for an unknown name, so check Exists first.
            return this._sprites[name];
        }

        public void Remove(BELNONORDirectXSprite removeMe)
        {
            if (removeMe == null) {
                return;
            }
            // Removes whatever entry is stored under this sprite's Name.
            this._sprites.Remove(removeMe.Name);
        }
        /// <summary>
        /// Empties out the resources
        /// </summary>
        public void Dispose()
        {
            foreach (BELNONORDirectXSprite sprite in _sprites.Values) {
                sprite.Dispose(null);
            }
            this._sprites = new Dictionary<string, BELNONORDirectXSprite>();
        }

        public BELNONORDirectXSprite CacheAsSprite(string name,com.solvaria.interfaces.IBitmap bitmap,int width,int Height)
        {
            BELNONORDirectXSprite sprite = null;

            // When the name is already cached and not disposed, bitmap, width and Height are ignored.
            if (this.Exists(name)) {
                sprite = this.GetSprite(name);
                // A disposed entry is replaced in the dictionary by a fresh sprite.
                if (sprite.IsDisposed) {
                    this._sprites.Remove(name);
                    sprite = new BELNONORDirectXSprite(this,name, bitmap, width, Height);
                    this._sprites.Add(name, sprite);
                }
            } else {
                // this sprite isn't cached so cache it
                sprite = new BELNONORDirectXSprite(this,name, bitmap, width, Height);
                this._sprites.Add(name, sprite);
            }
            return sprite;
        }

        public bool Exists(string name)
        {
            if (this._sprites.ContainsKey(name)) {
                return true;
            }
            return false;
        }

    }
}
