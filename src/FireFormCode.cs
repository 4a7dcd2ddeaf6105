namespace FireFormCode { }
